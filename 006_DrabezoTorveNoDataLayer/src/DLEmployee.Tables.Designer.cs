namespace Drabezo.TorveNo.DataLayer {

    public partial class DLEmployee : global::System.Data.DataSet {

        private STEMPDataTable tableSTEMP;

        private STACCESSCLUBDataTable tableSTACCESSCLUB;

        private STACCESSDataTable tableSTACCESS;

        private STEMPABSENCEDataTable tableSTEMPABSENCE;

        private STEMPFINGERPRINTDataTable tableSTEMPFINGERPRINT;

        private STEMPHISTORYDataTable tableSTEMPHISTORY;

        private STEMPLEAVEDataTable tableSTEMPLEAVE;

        private STEMPLOYEELOGDataTable tableSTEMPLOYEELOG;

        private STEMPSETTINGSDataTable tableSTEMPSETTINGS;

        private STEMPTASKDataTable tableSTEMPTASK;

        private STNEEDSCOVERDataTable tableSTNEEDSCOVER;

        private STSCHEDULEDataTable tableSTSCHEDULE;

        private STEMPCHANGELOGDataTable tableSTEMPCHANGELOG;

        private STEMPGROUPDataTable tableSTEMPGROUP;

        private STEMPNOTEDataTable tableSTEMPNOTE;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public DLEmployee() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPDataTable STEMP {
            get {
                return this.tableSTEMP;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STACCESSCLUBDataTable STACCESSCLUB {
            get {
                return this.tableSTACCESSCLUB;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STACCESSDataTable STACCESS {
            get {
                return this.tableSTACCESS;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPABSENCEDataTable STEMPABSENCE {
            get {
                return this.tableSTEMPABSENCE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPFINGERPRINTDataTable STEMPFINGERPRINT {
            get {
                return this.tableSTEMPFINGERPRINT;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPHISTORYDataTable STEMPHISTORY {
            get {
                return this.tableSTEMPHISTORY;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPLEAVEDataTable STEMPLEAVE {
            get {
                return this.tableSTEMPLEAVE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPLOYEELOGDataTable STEMPLOYEELOG {
            get {
                return this.tableSTEMPLOYEELOG;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPSETTINGSDataTable STEMPSETTINGS {
            get {
                return this.tableSTEMPSETTINGS;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPTASKDataTable STEMPTASK {
            get {
                return this.tableSTEMPTASK;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STNEEDSCOVERDataTable STNEEDSCOVER {
            get {
                return this.tableSTNEEDSCOVER;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STSCHEDULEDataTable STSCHEDULE {
            get {
                return this.tableSTSCHEDULE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPCHANGELOGDataTable STEMPCHANGELOG {
            get {
                return this.tableSTEMPCHANGELOG;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPGROUPDataTable STEMPGROUP {
            get {
                return this.tableSTEMPGROUP;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMPNOTEDataTable STEMPNOTE {
            get {
                return this.tableSTEMPNOTE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public override global::System.Data.DataSet Clone() {
            DLEmployee cln = ((DLEmployee)(base.Clone()));
            cln.InitVars();
            return cln;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars() {
            this.InitVars(true);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tableSTEMP = ((STEMPDataTable)(base.Tables["STEMP"]));
            if ((initTable == true)) {
                if ((this.tableSTEMP != null)) {
                    this.tableSTEMP.InitVars();
                }
            }
            this.tableSTACCESSCLUB = ((STACCESSCLUBDataTable)(base.Tables["STACCESSCLUB"]));
            if ((initTable == true)) {
                if ((this.tableSTACCESSCLUB != null)) {
                    this.tableSTACCESSCLUB.InitVars();
                }
            }
            this.tableSTACCESS = ((STACCESSDataTable)(base.Tables["STACCESS"]));
            if ((initTable == true)) {
                if ((this.tableSTACCESS != null)) {
                    this.tableSTACCESS.InitVars();
                }
            }
            this.tableSTEMPABSENCE = ((STEMPABSENCEDataTable)(base.Tables["STEMPABSENCE"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPABSENCE != null)) {
                    this.tableSTEMPABSENCE.InitVars();
                }
            }
            this.tableSTEMPFINGERPRINT = ((STEMPFINGERPRINTDataTable)(base.Tables["STEMPFINGERPRINT"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPFINGERPRINT != null)) {
                    this.tableSTEMPFINGERPRINT.InitVars();
                }
            }
            this.tableSTEMPHISTORY = ((STEMPHISTORYDataTable)(base.Tables["STEMPHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPHISTORY != null)) {
                    this.tableSTEMPHISTORY.InitVars();
                }
            }
            this.tableSTEMPLEAVE = ((STEMPLEAVEDataTable)(base.Tables["STEMPLEAVE"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPLEAVE != null)) {
                    this.tableSTEMPLEAVE.InitVars();
                }
            }
            this.tableSTEMPLOYEELOG = ((STEMPLOYEELOGDataTable)(base.Tables["STEMPLOYEELOG"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPLOYEELOG != null)) {
                    this.tableSTEMPLOYEELOG.InitVars();
                }
            }
            this.tableSTEMPSETTINGS = ((STEMPSETTINGSDataTable)(base.Tables["STEMPSETTINGS"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPSETTINGS != null)) {
                    this.tableSTEMPSETTINGS.InitVars();
                }
            }
            this.tableSTEMPTASK = ((STEMPTASKDataTable)(base.Tables["STEMPTASK"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPTASK != null)) {
                    this.tableSTEMPTASK.InitVars();
                }
            }
            this.tableSTNEEDSCOVER = ((STNEEDSCOVERDataTable)(base.Tables["STNEEDSCOVER"]));
            if ((initTable == true)) {
                if ((this.tableSTNEEDSCOVER != null)) {
                    this.tableSTNEEDSCOVER.InitVars();
                }
            }
            this.tableSTSCHEDULE = ((STSCHEDULEDataTable)(base.Tables["STSCHEDULE"]));
            if ((initTable == true)) {
                if ((this.tableSTSCHEDULE != null)) {
                    this.tableSTSCHEDULE.InitVars();
                }
            }
            this.tableSTEMPCHANGELOG = ((STEMPCHANGELOGDataTable)(base.Tables["STEMPCHANGELOG"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPCHANGELOG != null)) {
                    this.tableSTEMPCHANGELOG.InitVars();
                }
            }
            this.tableSTEMPGROUP = ((STEMPGROUPDataTable)(base.Tables["STEMPGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPGROUP != null)) {
                    this.tableSTEMPGROUP.InitVars();
                }
            }
            this.tableSTEMPNOTE = ((STEMPNOTEDataTable)(base.Tables["STEMPNOTE"]));
            if ((initTable == true)) {
                if ((this.tableSTEMPNOTE != null)) {
                    this.tableSTEMPNOTE.InitVars();
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitClass() {
            this.DataSetName = "DLEmployee";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DLEmployee.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableSTEMP = new STEMPDataTable();
            base.Tables.Add(this.tableSTEMP);
            this.tableSTACCESSCLUB = new STACCESSCLUBDataTable();
            base.Tables.Add(this.tableSTACCESSCLUB);
            this.tableSTACCESS = new STACCESSDataTable();
            base.Tables.Add(this.tableSTACCESS);
            this.tableSTEMPABSENCE = new STEMPABSENCEDataTable();
            base.Tables.Add(this.tableSTEMPABSENCE);
            this.tableSTEMPFINGERPRINT = new STEMPFINGERPRINTDataTable();
            base.Tables.Add(this.tableSTEMPFINGERPRINT);
            this.tableSTEMPHISTORY = new STEMPHISTORYDataTable();
            base.Tables.Add(this.tableSTEMPHISTORY);
            this.tableSTEMPLEAVE = new STEMPLEAVEDataTable();
            base.Tables.Add(this.tableSTEMPLEAVE);
            this.tableSTEMPLOYEELOG = new STEMPLOYEELOGDataTable();
            base.Tables.Add(this.tableSTEMPLOYEELOG);
            this.tableSTEMPSETTINGS = new STEMPSETTINGSDataTable();
            base.Tables.Add(this.tableSTEMPSETTINGS);
            this.tableSTEMPTASK = new STEMPTASKDataTable();
            base.Tables.Add(this.tableSTEMPTASK);
            this.tableSTNEEDSCOVER = new STNEEDSCOVERDataTable();
            base.Tables.Add(this.tableSTNEEDSCOVER);
            this.tableSTSCHEDULE = new STSCHEDULEDataTable();
            base.Tables.Add(this.tableSTSCHEDULE);
            this.tableSTEMPCHANGELOG = new STEMPCHANGELOGDataTable();
            base.Tables.Add(this.tableSTEMPCHANGELOG);
            this.tableSTEMPGROUP = new STEMPGROUPDataTable();
            base.Tables.Add(this.tableSTEMPGROUP);
            this.tableSTEMPNOTE = new STEMPNOTEDataTable();
            base.Tables.Add(this.tableSTEMPNOTE);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPRowChangeEventHandler(object sender, STEMPRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STACCESSCLUBRowChangeEventHandler(object sender, STACCESSCLUBRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STACCESSRowChangeEventHandler(object sender, STACCESSRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPABSENCERowChangeEventHandler(object sender, STEMPABSENCERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPFINGERPRINTRowChangeEventHandler(object sender, STEMPFINGERPRINTRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPHISTORYRowChangeEventHandler(object sender, STEMPHISTORYRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPLEAVERowChangeEventHandler(object sender, STEMPLEAVERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPLOYEELOGRowChangeEventHandler(object sender, STEMPLOYEELOGRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPSETTINGSRowChangeEventHandler(object sender, STEMPSETTINGSRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPTASKRowChangeEventHandler(object sender, STEMPTASKRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STNEEDSCOVERRowChangeEventHandler(object sender, STNEEDSCOVERRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STSCHEDULERowChangeEventHandler(object sender, STSCHEDULERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPCHANGELOGRowChangeEventHandler(object sender, STEMPCHANGELOGRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPGROUPRowChangeEventHandler(object sender, STEMPGROUPRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEMPNOTERowChangeEventHandler(object sender, STEMPNOTERowChangeEvent e);

        public partial class STEMPDataTable : global::System.Data.TypedTableBase<STEMPRow> {

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnname;

            private global::System.Data.DataColumn columnfirstname;

            private global::System.Data.DataColumn columnstreet;

            private global::System.Data.DataColumn columncity;

            private global::System.Data.DataColumn columnzip;

            private global::System.Data.DataColumn columnbirthday;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columntelephone_nbr;

            private global::System.Data.DataColumn columnmobile_nbr;

            private global::System.Data.DataColumn columnemail_address;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnbarcode;

            private global::System.Data.DataColumn columnmale;

            private global::System.Data.DataColumn columnlast_visit;

            private global::System.Data.DataColumn columnfin_account_nbr;

            private global::System.Data.DataColumn columnfin_vat_nbr;

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columnowner;

            private global::System.Data.DataColumn columnfullname;

            private global::System.Data.DataColumn columnallow_member;

            private global::System.Data.DataColumn columnallow_member_update;

            private global::System.Data.DataColumn columnallow_member_delete;

            private global::System.Data.DataColumn columnallow_memberpay;

            private global::System.Data.DataColumn columnallow_membercredit;

            private global::System.Data.DataColumn columnallow_emp;

            private global::System.Data.DataColumn columnallow_emp_update;

            private global::System.Data.DataColumn columnallow_emp_delete;

            private global::System.Data.DataColumn columnallow_bar;

            private global::System.Data.DataColumn columnallow_report;

            private global::System.Data.DataColumn columnallow_planning;

            private global::System.Data.DataColumn columnallow_planning_update;

            private global::System.Data.DataColumn columnallow_planning_reservation;

            private global::System.Data.DataColumn columnallow_settings;

            private global::System.Data.DataColumn columnallow_bartender;

            private global::System.Data.DataColumn columnallow_barundo;

            private global::System.Data.DataColumn columnallow_barremove;

            private global::System.Data.DataColumn columnallow_dashboard;

            private global::System.Data.DataColumn columnallow_bar_stock;

            private global::System.Data.DataColumn columnlast_web_session;

            private global::System.Data.DataColumn columnallow_pos;

            private global::System.Data.DataColumn columnallow_invoices;

            private global::System.Data.DataColumn columnallow_invoice_delete;

            private global::System.Data.DataColumn columnallow_invoice_update;

            private global::System.Data.DataColumn columnallow_invoices_view;

            private global::System.Data.DataColumn columnallow_pos_tables;

            private global::System.Data.DataColumn columnallow_pos_change_filter;

            private global::System.Data.DataColumn columnallow_sms;

            private global::System.Data.DataColumn columnallow_member_block;

            private global::System.Data.DataColumn columnallow_incasso;

            private global::System.Data.DataColumn columnallow_memberpay_add;

            private global::System.Data.DataColumn columnallow_memberpay_del;

            private global::System.Data.DataColumn columnopen_gate;

            private global::System.Data.DataColumn columnallow_member_new;

            private global::System.Data.DataColumn columnallow_export_members;

            private global::System.Data.DataColumn columnallow_export_pos;

            private global::System.Data.DataColumn columnallow_export_planner;

            private global::System.Data.DataColumn columnallow_pos_delete;

            private global::System.Data.DataColumn columnallow_pos_settings;

            private global::System.Data.DataColumn columnallow_change_price;

            private global::System.Data.DataColumn columnallow_change_date;

            private global::System.Data.DataColumn columnallow_change_id;

            private global::System.Data.DataColumn columnallow_sub_maintain;

            private global::System.Data.DataColumn columnallow_sub_search;

            private global::System.Data.DataColumn columnallow_bar_tables_empty;

            private global::System.Data.DataColumn columnallow_change_visits;

            private global::System.Data.DataColumn columnactive;

            private global::System.Data.DataColumn columnallow_change_payline;

            private global::System.Data.DataColumn columngroup_id;

            private global::System.Data.DataColumn columnschedule;

            private global::System.Data.DataColumn columnallow_change_enddate;

            private global::System.Data.DataColumn columnallow_bar_today;

            private global::System.Data.DataColumn columnhome_owner_id;

            private global::System.Data.DataColumn columnpassword;

            private global::System.Data.DataColumn columnemail_display;

            private global::System.Data.DataColumn columncheckin_type;

            private global::System.Data.DataColumn columnallow_member_suspend;

            private global::System.Data.DataColumn columnallow_member_suspend_update;

            private global::System.Data.DataColumn columnallow_planning_settings;

            private global::System.Data.DataColumn columnallow_virtual_fitness;

            private global::System.Data.DataColumn columnlang_id;

            private global::System.Data.DataColumn columnallow_change_club;

            private global::System.Data.DataColumn columnallow_tasks;

            private global::System.Data.DataColumn columnallow_search_checkin;

            private global::System.Data.DataColumn columnallow_mailbox;

            private global::System.Data.DataColumn columninitials;

            private global::System.Data.DataColumn columnsalt;

            private global::System.Data.DataColumn columnallow_sub_pay;

            private global::System.Data.DataColumn columnallow_checkin_remove;

            private global::System.Data.DataColumn columnallow_sales;

            private global::System.Data.DataColumn columncolor;

            private global::System.Data.DataColumn columnonline_status;

            private global::System.Data.DataColumn columnaccess_id;

            private global::System.Data.DataColumn columnGuid;

            private global::System.Data.DataColumn columnonline_activated;

            private global::System.Data.DataColumn columnlast_modified;

            private global::System.Data.DataColumn columnlast_app_session;

            private global::System.Data.DataColumn columnpicture_hash;

            private global::System.Data.DataColumn columnapp_os_info;

            private global::System.Data.DataColumn columnfin_company;

            private global::System.Data.DataColumn columnlast_owner_id;

            private global::System.Data.DataColumn columnsettings;

            private global::System.Data.DataColumn columncompany_address;

            private global::System.Data.DataColumn columncompany_city;

            private global::System.Data.DataColumn columncompany_zip;

            private global::System.Data.DataColumn columncompany_email;

            private global::System.Data.DataColumn columncompany_name;

            private global::System.Data.DataColumn columnglobal_id;

            private global::System.Data.DataColumn columncountry_code;

            private global::System.Data.DataColumn columnlogin_code;

            private global::System.Data.DataColumn columncompany_peppol_id;

            private global::System.Data.DataColumn columnemployed_since;

            private global::System.Data.DataColumn columncontract_hours;

            private global::System.Data.DataColumn columnhourly_wage;

            private global::System.Data.DataColumn columncal_group_id;

            private global::System.Data.DataColumn columnsale_calid;

            private global::System.Data.DataColumn columnset_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPRowChangeEventHandler STEMPRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPRowChangeEventHandler STEMPRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPRowChangeEventHandler STEMPRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPRowChangeEventHandler STEMPRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPDataTable() {
                this.TableName = "STEMP";
                this.BeginInit();
                this.InitClass();
                this.InitExtraColumns();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn nameColumn {
                get {
                    return this.columnname;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn firstnameColumn {
                get {
                    return this.columnfirstname;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn streetColumn {
                get {
                    return this.columnstreet;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn cityColumn {
                get {
                    return this.columncity;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn zipColumn {
                get {
                    return this.columnzip;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn birthdayColumn {
                get {
                    return this.columnbirthday;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn telephone_nbrColumn {
                get {
                    return this.columntelephone_nbr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn mobile_nbrColumn {
                get {
                    return this.columnmobile_nbr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn email_addressColumn {
                get {
                    return this.columnemail_address;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn noteColumn {
                get {
                    return this.columnnote;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn barcodeColumn {
                get {
                    return this.columnbarcode;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn maleColumn {
                get {
                    return this.columnmale;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_visitColumn {
                get {
                    return this.columnlast_visit;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn fin_account_nbrColumn {
                get {
                    return this.columnfin_account_nbr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn fin_vat_nbrColumn {
                get {
                    return this.columnfin_vat_nbr;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_byColumn {
                get {
                    return this.columncreated_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn ownerColumn {
                get {
                    return this.columnowner;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn fullnameColumn {
                get {
                    return this.columnfullname;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_memberColumn {
                get {
                    return this.columnallow_member;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_member_updateColumn {
                get {
                    return this.columnallow_member_update;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_member_deleteColumn {
                get {
                    return this.columnallow_member_delete;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_memberpayColumn {
                get {
                    return this.columnallow_memberpay;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_membercreditColumn {
                get {
                    return this.columnallow_membercredit;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_empColumn {
                get {
                    return this.columnallow_emp;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_emp_updateColumn {
                get {
                    return this.columnallow_emp_update;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_emp_deleteColumn {
                get {
                    return this.columnallow_emp_delete;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_barColumn {
                get {
                    return this.columnallow_bar;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_reportColumn {
                get {
                    return this.columnallow_report;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_planningColumn {
                get {
                    return this.columnallow_planning;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_planning_updateColumn {
                get {
                    return this.columnallow_planning_update;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_planning_reservationColumn {
                get {
                    return this.columnallow_planning_reservation;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_settingsColumn {
                get {
                    return this.columnallow_settings;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_bartenderColumn {
                get {
                    return this.columnallow_bartender;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_barundoColumn {
                get {
                    return this.columnallow_barundo;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_barremoveColumn {
                get {
                    return this.columnallow_barremove;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_dashboardColumn {
                get {
                    return this.columnallow_dashboard;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_bar_stockColumn {
                get {
                    return this.columnallow_bar_stock;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_web_sessionColumn {
                get {
                    return this.columnlast_web_session;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_posColumn {
                get {
                    return this.columnallow_pos;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_invoicesColumn {
                get {
                    return this.columnallow_invoices;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_invoice_deleteColumn {
                get {
                    return this.columnallow_invoice_delete;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_invoice_updateColumn {
                get {
                    return this.columnallow_invoice_update;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_invoices_viewColumn {
                get {
                    return this.columnallow_invoices_view;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_pos_tablesColumn {
                get {
                    return this.columnallow_pos_tables;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_pos_change_filterColumn {
                get {
                    return this.columnallow_pos_change_filter;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_smsColumn {
                get {
                    return this.columnallow_sms;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_member_blockColumn {
                get {
                    return this.columnallow_member_block;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_incassoColumn {
                get {
                    return this.columnallow_incasso;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_memberpay_addColumn {
                get {
                    return this.columnallow_memberpay_add;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_memberpay_delColumn {
                get {
                    return this.columnallow_memberpay_del;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn open_gateColumn {
                get {
                    return this.columnopen_gate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_member_newColumn {
                get {
                    return this.columnallow_member_new;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_export_membersColumn {
                get {
                    return this.columnallow_export_members;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_export_posColumn {
                get {
                    return this.columnallow_export_pos;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_export_plannerColumn {
                get {
                    return this.columnallow_export_planner;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_pos_deleteColumn {
                get {
                    return this.columnallow_pos_delete;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_pos_settingsColumn {
                get {
                    return this.columnallow_pos_settings;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_priceColumn {
                get {
                    return this.columnallow_change_price;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_dateColumn {
                get {
                    return this.columnallow_change_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_idColumn {
                get {
                    return this.columnallow_change_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_sub_maintainColumn {
                get {
                    return this.columnallow_sub_maintain;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_sub_searchColumn {
                get {
                    return this.columnallow_sub_search;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_bar_tables_emptyColumn {
                get {
                    return this.columnallow_bar_tables_empty;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_visitsColumn {
                get {
                    return this.columnallow_change_visits;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn activeColumn {
                get {
                    return this.columnactive;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_paylineColumn {
                get {
                    return this.columnallow_change_payline;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn group_idColumn {
                get {
                    return this.columngroup_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn scheduleColumn {
                get {
                    return this.columnschedule;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_enddateColumn {
                get {
                    return this.columnallow_change_enddate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_bar_todayColumn {
                get {
                    return this.columnallow_bar_today;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn home_owner_idColumn {
                get {
                    return this.columnhome_owner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn passwordColumn {
                get {
                    return this.columnpassword;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn email_displayColumn {
                get {
                    return this.columnemail_display;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn checkin_typeColumn {
                get {
                    return this.columncheckin_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_member_suspendColumn {
                get {
                    return this.columnallow_member_suspend;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_member_suspend_updateColumn {
                get {
                    return this.columnallow_member_suspend_update;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_planning_settingsColumn {
                get {
                    return this.columnallow_planning_settings;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_virtual_fitnessColumn {
                get {
                    return this.columnallow_virtual_fitness;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn lang_idColumn {
                get {
                    return this.columnlang_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_change_clubColumn {
                get {
                    return this.columnallow_change_club;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_tasksColumn {
                get {
                    return this.columnallow_tasks;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_search_checkinColumn {
                get {
                    return this.columnallow_search_checkin;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_mailboxColumn {
                get {
                    return this.columnallow_mailbox;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn initialsColumn {
                get {
                    return this.columninitials;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn saltColumn {
                get {
                    return this.columnsalt;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_sub_payColumn {
                get {
                    return this.columnallow_sub_pay;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_checkin_removeColumn {
                get {
                    return this.columnallow_checkin_remove;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allow_salesColumn {
                get {
                    return this.columnallow_sales;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn colorColumn {
                get {
                    return this.columncolor;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn online_statusColumn {
                get {
                    return this.columnonline_status;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn access_idColumn {
                get {
                    return this.columnaccess_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn GuidColumn {
                get {
                    return this.columnGuid;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn online_activatedColumn {
                get {
                    return this.columnonline_activated;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_modifiedColumn {
                get {
                    return this.columnlast_modified;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_app_sessionColumn {
                get {
                    return this.columnlast_app_session;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn picture_hashColumn {
                get {
                    return this.columnpicture_hash;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn app_os_infoColumn {
                get {
                    return this.columnapp_os_info;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn fin_companyColumn {
                get {
                    return this.columnfin_company;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_owner_idColumn {
                get {
                    return this.columnlast_owner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn settingsColumn {
                get {
                    return this.columnsettings;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn company_addressColumn {
                get {
                    return this.columncompany_address;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn company_cityColumn {
                get {
                    return this.columncompany_city;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn company_zipColumn {
                get {
                    return this.columncompany_zip;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn company_emailColumn {
                get {
                    return this.columncompany_email;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn company_nameColumn {
                get {
                    return this.columncompany_name;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn global_idColumn {
                get {
                    return this.columnglobal_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn country_codeColumn {
                get {
                    return this.columncountry_code;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn login_codeColumn {
                get {
                    return this.columnlogin_code;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn company_peppol_idColumn {
                get {
                    return this.columncompany_peppol_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn employed_sinceColumn {
                get {
                    return this.columnemployed_since;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn contract_hoursColumn {
                get {
                    return this.columncontract_hours;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn hourly_wageColumn {
                get {
                    return this.columnhourly_wage;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn cal_group_idColumn {
                get {
                    return this.columncal_group_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sale_calidColumn {
                get {
                    return this.columnsale_calid;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn set_idColumn {
                get {
                    return this.columnset_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPRow this[int index] {
                get {
                    return ((STEMPRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPRow(STEMPRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPRow FindByemp_id(int emp_id) {
                return ((STEMPRow)(this.Rows.Find(new object[] {
                            emp_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPDataTable cln = ((STEMPDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitExtraColumns() {
                this.columncal_group_id = new global::System.Data.DataColumn("cal_group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_group_id);
                this.columnsale_calid = new global::System.Data.DataColumn("sale_calid", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsale_calid);
                this.columnset_id = new global::System.Data.DataColumn("set_id", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnset_id);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPRow : global::System.Data.DataRow {

            private STEMPDataTable tableSTEMP;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMP = ((STEMPDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string name {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.nameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'name\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.nameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string firstname {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.firstnameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'firstname\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.firstnameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string street {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.streetColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'street\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.streetColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string city {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.cityColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'city\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.cityColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string zip {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.zipColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'zip\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.zipColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime birthday {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.birthdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'birthday\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.birthdayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string telephone_nbr {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.telephone_nbrColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'telephone_nbr\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.telephone_nbrColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string mobile_nbr {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.mobile_nbrColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'mobile_nbr\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.mobile_nbrColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string email_address {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.email_addressColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'email_address\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.email_addressColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string barcode {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.barcodeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'barcode\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.barcodeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int male {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.maleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'male\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.maleColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_visit {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.last_visitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_visit\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.last_visitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string fin_account_nbr {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.fin_account_nbrColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'fin_account_nbr\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.fin_account_nbrColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string fin_vat_nbr {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.fin_vat_nbrColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'fin_vat_nbr\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.fin_vat_nbrColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.ownerColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.ownerColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string fullname {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.fullnameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'fullname\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.fullnameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_memberColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_memberColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member_update {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_member_updateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member_update\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_member_updateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member_delete {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_member_deleteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member_delete\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_member_deleteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_memberpay {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_memberpayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_memberpay\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_memberpayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_membercredit {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_membercreditColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_membercredit\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_membercreditColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_emp {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_empColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_emp\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_empColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_emp_update {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_emp_updateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_emp_update\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_emp_updateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_emp_delete {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_emp_deleteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_emp_delete\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_emp_deleteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_bar {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_barColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_bar\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_barColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_report {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_reportColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_report\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_reportColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_planning {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_planningColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_planning\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_planningColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_planning_update {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_planning_updateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_planning_update\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_planning_updateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_planning_reservation {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_planning_reservationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_planning_reservation\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_planning_reservationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_settings {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_settingsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_settings\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_settingsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_bartender {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_bartenderColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_bartender\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_bartenderColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_barundo {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_barundoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_barundo\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_barundoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_barremove {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_barremoveColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_barremove\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_barremoveColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_dashboard {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_dashboardColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_dashboard\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_dashboardColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_bar_stock {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_bar_stockColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_bar_stock\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_bar_stockColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_web_session {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.last_web_sessionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_web_session\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.last_web_sessionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_pos {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_posColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_pos\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_posColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_invoices {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_invoicesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_invoices\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_invoicesColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_invoice_delete {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_invoice_deleteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_invoice_delete\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_invoice_deleteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_invoice_update {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_invoice_updateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_invoice_update\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_invoice_updateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_invoices_view {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_invoices_viewColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_invoices_view\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_invoices_viewColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_pos_tables {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_pos_tablesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_pos_tables\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_pos_tablesColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_pos_change_filter {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_pos_change_filterColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_pos_change_filter\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_pos_change_filterColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_sms {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_smsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_sms\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_smsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member_block {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_member_blockColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member_block\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_member_blockColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_incasso {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_incassoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_incasso\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_incassoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_memberpay_add {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_memberpay_addColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_memberpay_add\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_memberpay_addColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_memberpay_del {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_memberpay_delColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_memberpay_del\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_memberpay_delColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool open_gate {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.open_gateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'open_gate\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.open_gateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member_new {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_member_newColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member_new\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_member_newColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_export_members {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_export_membersColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_export_members\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_export_membersColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_export_pos {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_export_posColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_export_pos\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_export_posColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_export_planner {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_export_plannerColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_export_planner\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_export_plannerColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_pos_delete {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_pos_deleteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_pos_delete\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_pos_deleteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_pos_settings {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_pos_settingsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_pos_settings\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_pos_settingsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_price {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_priceColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_price\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_priceColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_date {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_date\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_id {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_sub_maintain {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_sub_maintainColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_sub_maintain\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_sub_maintainColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_sub_search {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_sub_searchColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_sub_search\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_sub_searchColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_bar_tables_empty {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_bar_tables_emptyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_bar_tables_empty\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_bar_tables_emptyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_visits {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_visitsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_visits\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_visitsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool active {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.activeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'active\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.activeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_payline {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_paylineColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_payline\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_paylineColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'group_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool schedule {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.scheduleColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'schedule\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.scheduleColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_enddate {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_enddateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_enddate\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_enddateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_bar_today {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_bar_todayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_bar_today\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_bar_todayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int home_owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.home_owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'home_owner_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.home_owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string password {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.passwordColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'password\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.passwordColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string email_display {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.email_displayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'email_display\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.email_displayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int checkin_type {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.checkin_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'checkin_type\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.checkin_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member_suspend {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_member_suspendColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member_suspend\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_member_suspendColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_member_suspend_update {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_member_suspend_updateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_member_suspend_update\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_member_suspend_updateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_planning_settings {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_planning_settingsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_planning_settings\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_planning_settingsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_virtual_fitness {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_virtual_fitnessColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_virtual_fitness\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_virtual_fitnessColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string lang_id {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.lang_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'lang_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.lang_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_change_club {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_change_clubColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_change_club\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_change_clubColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_tasks {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_tasksColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_tasks\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_tasksColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_search_checkin {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_search_checkinColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_search_checkin\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_search_checkinColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_mailbox {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_mailboxColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_mailbox\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_mailboxColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string initials {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.initialsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'initials\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.initialsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string salt {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.saltColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'salt\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.saltColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_sub_pay {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_sub_payColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_sub_pay\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_sub_payColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool allow_checkin_remove {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMP.allow_checkin_removeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_checkin_remove\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_checkin_removeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int allow_sales {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.allow_salesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allow_sales\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.allow_salesColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int color {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.colorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'color\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.colorColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int online_status {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.online_statusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'online_status\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.online_statusColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int access_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.access_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'access_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.access_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.Guid Guid {
                get {
                    try {
                        return ((System.Guid)(this[this.tableSTEMP.GuidColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'Guid\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.GuidColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime online_activated {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.online_activatedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'online_activated\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.online_activatedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_modified {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.last_modifiedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_modified\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.last_modifiedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_app_session {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.last_app_sessionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_app_session\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.last_app_sessionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string picture_hash {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.picture_hashColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'picture_hash\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.picture_hashColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string app_os_info {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.app_os_infoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'app_os_info\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.app_os_infoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string fin_company {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.fin_companyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'fin_company\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.fin_companyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int last_owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.last_owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_owner_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.last_owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string settings {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.settingsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'settings\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.settingsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string company_address {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.company_addressColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'company_address\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.company_addressColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string company_city {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.company_cityColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'company_city\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.company_cityColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string company_zip {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.company_zipColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'company_zip\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.company_zipColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string company_email {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.company_emailColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'company_email\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.company_emailColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string company_name {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.company_nameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'company_name\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.company_nameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string global_id {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.global_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'global_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.global_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string country_code {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.country_codeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'country_code\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.country_codeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int login_code {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.login_codeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'login_code\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.login_codeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string company_peppol_id {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.company_peppol_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'company_peppol_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.company_peppol_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime employed_since {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMP.employed_sinceColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'employed_since\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.employed_sinceColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal contract_hours {
                get {
                    try {
                        return ((decimal)(this[this.tableSTEMP.contract_hoursColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'contract_hours\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.contract_hoursColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal hourly_wage {
                get {
                    try {
                        return ((decimal)(this[this.tableSTEMP.hourly_wageColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'hourly_wage\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.hourly_wageColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int cal_group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMP.cal_group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'cal_group_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.cal_group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string sale_calid {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.sale_calidColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sale_calid\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.sale_calidColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string set_id {
                get {
                    try {
                        return ((string)(this[this.tableSTEMP.set_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'set_id\' in table \'STEMP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMP.set_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnameNull() {
                return this.IsNull(this.tableSTEMP.nameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnameNull() {
                this[this.tableSTEMP.nameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsfirstnameNull() {
                return this.IsNull(this.tableSTEMP.firstnameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetfirstnameNull() {
                this[this.tableSTEMP.firstnameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isemail_addressNull() {
                return this.IsNull(this.tableSTEMP.email_addressColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setemail_addressNull() {
                this[this.tableSTEMP.email_addressColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsfullnameNull() {
                return this.IsNull(this.tableSTEMP.fullnameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetfullnameNull() {
                this[this.tableSTEMP.fullnameColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_web_sessionNull() {
                return this.IsNull(this.tableSTEMP.last_web_sessionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_web_sessionNull() {
                this[this.tableSTEMP.last_web_sessionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isaccess_idNull() {
                return this.IsNull(this.tableSTEMP.access_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setaccess_idNull() {
                this[this.tableSTEMP.access_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_app_sessionNull() {
                return this.IsNull(this.tableSTEMP.last_app_sessionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_app_sessionNull() {
                this[this.tableSTEMP.last_app_sessionColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPRowChangeEvent : global::System.EventArgs {

            private STEMPRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPRowChangeEvent(STEMPRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STACCESSCLUBDataTable : global::System.Data.TypedTableBase<STACCESSCLUBRow> {

            private global::System.Data.DataColumn columnday_of_week;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnaccess_id;

            private global::System.Data.DataColumn columnaccessclub_id;

            private global::System.Data.DataColumn columnend_time;

            private global::System.Data.DataColumn columnstart_time;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSCLUBRowChangeEventHandler STACCESSCLUBRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSCLUBRowChangeEventHandler STACCESSCLUBRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSCLUBRowChangeEventHandler STACCESSCLUBRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSCLUBRowChangeEventHandler STACCESSCLUBRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSCLUBDataTable() {
                this.TableName = "STACCESSCLUB";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STACCESSCLUBDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn day_of_weekColumn {
                get {
                    return this.columnday_of_week;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn access_idColumn {
                get {
                    return this.columnaccess_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn accessclub_idColumn {
                get {
                    return this.columnaccessclub_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn end_timeColumn {
                get {
                    return this.columnend_time;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn start_timeColumn {
                get {
                    return this.columnstart_time;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSCLUBRow this[int index] {
                get {
                    return ((STACCESSCLUBRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTACCESSCLUBRow(STACCESSCLUBRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSCLUBRow FindByaccessclub_id(int accessclub_id) {
                return ((STACCESSCLUBRow)(this.Rows.Find(new object[] {
                            accessclub_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STACCESSCLUBDataTable cln = ((STACCESSCLUBDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STACCESSCLUBDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnday_of_week = base.Columns["day_of_week"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnaccess_id = base.Columns["access_id"];
                this.columnaccessclub_id = base.Columns["accessclub_id"];
                this.columnend_time = base.Columns["end_time"];
                this.columnstart_time = base.Columns["start_time"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnday_of_week = new global::System.Data.DataColumn("day_of_week", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnday_of_week);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnaccess_id = new global::System.Data.DataColumn("access_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnaccess_id);
                this.columnaccessclub_id = new global::System.Data.DataColumn("accessclub_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnaccessclub_id);
                this.columnend_time = new global::System.Data.DataColumn("end_time", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnend_time);
                this.columnstart_time = new global::System.Data.DataColumn("start_time", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_time);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnaccessclub_id}, true));
                this.columnaccessclub_id.AutoIncrement = true;
                this.columnaccessclub_id.AutoIncrementSeed = -1;
                this.columnaccessclub_id.AutoIncrementStep = -1;
                this.columnaccessclub_id.AllowDBNull = false;
                this.columnaccessclub_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSCLUBRow NewSTACCESSCLUBRow() {
                return ((STACCESSCLUBRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STACCESSCLUBRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STACCESSCLUBRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STACCESSCLUBRowChanged != null)) {
                    this.STACCESSCLUBRowChanged(this, new STACCESSCLUBRowChangeEvent(((STACCESSCLUBRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STACCESSCLUBRowChanging != null)) {
                    this.STACCESSCLUBRowChanging(this, new STACCESSCLUBRowChangeEvent(((STACCESSCLUBRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STACCESSCLUBRowDeleted != null)) {
                    this.STACCESSCLUBRowDeleted(this, new STACCESSCLUBRowChangeEvent(((STACCESSCLUBRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STACCESSCLUBRowDeleting != null)) {
                    this.STACCESSCLUBRowDeleting(this, new STACCESSCLUBRowChangeEvent(((STACCESSCLUBRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTACCESSCLUBRow(STACCESSCLUBRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STACCESSCLUBRow : global::System.Data.DataRow {

            private STACCESSCLUBDataTable tableSTACCESSCLUB;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STACCESSCLUBRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTACCESSCLUB = ((STACCESSCLUBDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int day_of_week {
                get {
                    try {
                        return ((int)(this[this.tableSTACCESSCLUB.day_of_weekColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'day_of_week\' in table \'STACCESSCLUB\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESSCLUB.day_of_weekColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTACCESSCLUB.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STACCESSCLUB\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESSCLUB.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int access_id {
                get {
                    try {
                        return ((int)(this[this.tableSTACCESSCLUB.access_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'access_id\' in table \'STACCESSCLUB\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESSCLUB.access_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int accessclub_id {
                get {
                    try {
                        return ((int)(this[this.tableSTACCESSCLUB.accessclub_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'accessclub_id\' in table \'STACCESSCLUB\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESSCLUB.accessclub_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan end_time {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTACCESSCLUB.end_timeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'end_time\' in table \'STACCESSCLUB\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESSCLUB.end_timeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan start_time {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTACCESSCLUB.start_timeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'start_time\' in table \'STACCESSCLUB\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESSCLUB.start_timeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isend_timeNull() {
                return this.IsNull(this.tableSTACCESSCLUB.end_timeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setend_timeNull() {
                this[this.tableSTACCESSCLUB.end_timeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isstart_timeNull() {
                return this.IsNull(this.tableSTACCESSCLUB.start_timeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setstart_timeNull() {
                this[this.tableSTACCESSCLUB.start_timeColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STACCESSCLUBRowChangeEvent : global::System.EventArgs {

            private STACCESSCLUBRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSCLUBRowChangeEvent(STACCESSCLUBRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSCLUBRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STACCESSDataTable : global::System.Data.TypedTableBase<STACCESSRow> {

            private global::System.Data.DataColumn columnaccess_id;

            private global::System.Data.DataColumn columnaccess_level;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columncolor;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSRowChangeEventHandler STACCESSRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSRowChangeEventHandler STACCESSRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSRowChangeEventHandler STACCESSRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STACCESSRowChangeEventHandler STACCESSRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSDataTable() {
                this.TableName = "STACCESS";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STACCESSDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn access_idColumn {
                get {
                    return this.columnaccess_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn access_levelColumn {
                get {
                    return this.columnaccess_level;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn colorColumn {
                get {
                    return this.columncolor;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSRow this[int index] {
                get {
                    return ((STACCESSRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTACCESSRow(STACCESSRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSRow FindByaccess_id(int access_id) {
                return ((STACCESSRow)(this.Rows.Find(new object[] {
                            access_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STACCESSDataTable cln = ((STACCESSDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STACCESSDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnaccess_id = base.Columns["access_id"];
                this.columnaccess_level = base.Columns["access_level"];
                this.columndescription = base.Columns["description"];
                this.columncolor = base.Columns["color"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnaccess_id = new global::System.Data.DataColumn("access_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnaccess_id);
                this.columnaccess_level = new global::System.Data.DataColumn("access_level", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnaccess_level);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columncolor = new global::System.Data.DataColumn("color", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncolor);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnaccess_id}, true));
                this.columnaccess_id.AutoIncrement = true;
                this.columnaccess_id.AutoIncrementSeed = -1;
                this.columnaccess_id.AutoIncrementStep = -1;
                this.columnaccess_id.AllowDBNull = false;
                this.columnaccess_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSRow NewSTACCESSRow() {
                return ((STACCESSRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STACCESSRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STACCESSRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STACCESSRowChanged != null)) {
                    this.STACCESSRowChanged(this, new STACCESSRowChangeEvent(((STACCESSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STACCESSRowChanging != null)) {
                    this.STACCESSRowChanging(this, new STACCESSRowChangeEvent(((STACCESSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STACCESSRowDeleted != null)) {
                    this.STACCESSRowDeleted(this, new STACCESSRowChangeEvent(((STACCESSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STACCESSRowDeleting != null)) {
                    this.STACCESSRowDeleting(this, new STACCESSRowChangeEvent(((STACCESSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTACCESSRow(STACCESSRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STACCESSRow : global::System.Data.DataRow {

            private STACCESSDataTable tableSTACCESS;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STACCESSRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTACCESS = ((STACCESSDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int access_id {
                get {
                    try {
                        return ((int)(this[this.tableSTACCESS.access_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'access_id\' in table \'STACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESS.access_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string access_level {
                get {
                    try {
                        return ((string)(this[this.tableSTACCESS.access_levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'access_level\' in table \'STACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESS.access_levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTACCESS.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESS.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int color {
                get {
                    try {
                        return ((int)(this[this.tableSTACCESS.colorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'color\' in table \'STACCESS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTACCESS.colorColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IscolorNull() {
                return this.IsNull(this.tableSTACCESS.colorColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetcolorNull() {
                this[this.tableSTACCESS.colorColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STACCESSRowChangeEvent : global::System.EventArgs {

            private STACCESSRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSRowChangeEvent(STACCESSRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STACCESSRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPABSENCEDataTable : global::System.Data.TypedTableBase<STEMPABSENCERow> {

            private global::System.Data.DataColumn columnabsence_status;

            private global::System.Data.DataColumn columnabsence_id;

            private global::System.Data.DataColumn columnabsence_part;

            private global::System.Data.DataColumn columnabsence_sub;

            private global::System.Data.DataColumn columnabsence_type;

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columndecided_by;

            private global::System.Data.DataColumn columndecided_on;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnfrom_date;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnrequested_on;

            private global::System.Data.DataColumn columnrequested_via;

            private global::System.Data.DataColumn columnto_date;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPABSENCERowChangeEventHandler STEMPABSENCERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPABSENCERowChangeEventHandler STEMPABSENCERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPABSENCERowChangeEventHandler STEMPABSENCERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPABSENCERowChangeEventHandler STEMPABSENCERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPABSENCEDataTable() {
                this.TableName = "STEMPABSENCE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPABSENCEDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn absence_statusColumn {
                get {
                    return this.columnabsence_status;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn absence_idColumn {
                get {
                    return this.columnabsence_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn absence_partColumn {
                get {
                    return this.columnabsence_part;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn absence_subColumn {
                get {
                    return this.columnabsence_sub;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn absence_typeColumn {
                get {
                    return this.columnabsence_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_byColumn {
                get {
                    return this.columncreated_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn decided_byColumn {
                get {
                    return this.columndecided_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn decided_onColumn {
                get {
                    return this.columndecided_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn from_dateColumn {
                get {
                    return this.columnfrom_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn requested_onColumn {
                get {
                    return this.columnrequested_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn requested_viaColumn {
                get {
                    return this.columnrequested_via;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn to_dateColumn {
                get {
                    return this.columnto_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPABSENCERow this[int index] {
                get {
                    return ((STEMPABSENCERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPABSENCERow(STEMPABSENCERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPABSENCEDataTable cln = ((STEMPABSENCEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPABSENCEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnabsence_status = base.Columns["absence_status"];
                this.columnabsence_id = base.Columns["absence_id"];
                this.columnabsence_part = base.Columns["absence_part"];
                this.columnabsence_sub = base.Columns["absence_sub"];
                this.columnabsence_type = base.Columns["absence_type"];
                this.columncreated_by = base.Columns["created_by"];
                this.columncreated_on = base.Columns["created_on"];
                this.columndecided_by = base.Columns["decided_by"];
                this.columndecided_on = base.Columns["decided_on"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnfrom_date = base.Columns["from_date"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnrequested_on = base.Columns["requested_on"];
                this.columnrequested_via = base.Columns["requested_via"];
                this.columnto_date = base.Columns["to_date"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnabsence_status = new global::System.Data.DataColumn("absence_status", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnabsence_status);
                this.columnabsence_id = new global::System.Data.DataColumn("absence_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnabsence_id);
                this.columnabsence_part = new global::System.Data.DataColumn("absence_part", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnabsence_part);
                this.columnabsence_sub = new global::System.Data.DataColumn("absence_sub", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnabsence_sub);
                this.columnabsence_type = new global::System.Data.DataColumn("absence_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnabsence_type);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columndecided_by = new global::System.Data.DataColumn("decided_by", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndecided_by);
                this.columndecided_on = new global::System.Data.DataColumn("decided_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndecided_on);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnfrom_date = new global::System.Data.DataColumn("from_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfrom_date);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnrequested_on = new global::System.Data.DataColumn("requested_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrequested_on);
                this.columnrequested_via = new global::System.Data.DataColumn("requested_via", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrequested_via);
                this.columnto_date = new global::System.Data.DataColumn("to_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnto_date);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPABSENCERow NewSTEMPABSENCERow() {
                return ((STEMPABSENCERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPABSENCERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPABSENCERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPABSENCERowChanged != null)) {
                    this.STEMPABSENCERowChanged(this, new STEMPABSENCERowChangeEvent(((STEMPABSENCERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPABSENCERowChanging != null)) {
                    this.STEMPABSENCERowChanging(this, new STEMPABSENCERowChangeEvent(((STEMPABSENCERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPABSENCERowDeleted != null)) {
                    this.STEMPABSENCERowDeleted(this, new STEMPABSENCERowChangeEvent(((STEMPABSENCERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPABSENCERowDeleting != null)) {
                    this.STEMPABSENCERowDeleting(this, new STEMPABSENCERowChangeEvent(((STEMPABSENCERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPABSENCERow(STEMPABSENCERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPABSENCERow : global::System.Data.DataRow {

            private STEMPABSENCEDataTable tableSTEMPABSENCE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPABSENCERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPABSENCE = ((STEMPABSENCEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int absence_status {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.absence_statusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'absence_status\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.absence_statusColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int absence_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.absence_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'absence_id\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.absence_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int absence_part {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.absence_partColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'absence_part\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.absence_partColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int absence_sub {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.absence_subColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'absence_sub\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.absence_subColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int absence_type {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.absence_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'absence_type\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.absence_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int created_by {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPABSENCE.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int decided_by {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.decided_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'decided_by\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.decided_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime decided_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPABSENCE.decided_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'decided_on\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.decided_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime from_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPABSENCE.from_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'from_date\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.from_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime requested_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPABSENCE.requested_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'requested_on\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.requested_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int requested_via {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPABSENCE.requested_viaColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'requested_via\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.requested_viaColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime to_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPABSENCE.to_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'to_date\' in table \'STEMPABSENCE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPABSENCE.to_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isdecided_byNull() {
                return this.IsNull(this.tableSTEMPABSENCE.decided_byColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setdecided_byNull() {
                this[this.tableSTEMPABSENCE.decided_byColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isdecided_onNull() {
                return this.IsNull(this.tableSTEMPABSENCE.decided_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setdecided_onNull() {
                this[this.tableSTEMPABSENCE.decided_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isrequested_onNull() {
                return this.IsNull(this.tableSTEMPABSENCE.requested_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setrequested_onNull() {
                this[this.tableSTEMPABSENCE.requested_onColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPABSENCERowChangeEvent : global::System.EventArgs {

            private STEMPABSENCERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPABSENCERowChangeEvent(STEMPABSENCERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPABSENCERow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPFINGERPRINTDataTable : global::System.Data.TypedTableBase<STEMPFINGERPRINTRow> {

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columntemplate;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPFINGERPRINTRowChangeEventHandler STEMPFINGERPRINTRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPFINGERPRINTRowChangeEventHandler STEMPFINGERPRINTRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPFINGERPRINTRowChangeEventHandler STEMPFINGERPRINTRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPFINGERPRINTRowChangeEventHandler STEMPFINGERPRINTRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPFINGERPRINTDataTable() {
                this.TableName = "STEMPFINGERPRINT";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPFINGERPRINTDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn templateColumn {
                get {
                    return this.columntemplate;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPFINGERPRINTRow this[int index] {
                get {
                    return ((STEMPFINGERPRINTRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPFINGERPRINTRow(STEMPFINGERPRINTRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPFINGERPRINTDataTable cln = ((STEMPFINGERPRINTDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPFINGERPRINTDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnemp_id = base.Columns["emp_id"];
                this.columntemplate = base.Columns["template"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columntemplate = new global::System.Data.DataColumn("template", typeof(byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntemplate);
                this.columnemp_id.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPFINGERPRINTRow NewSTEMPFINGERPRINTRow() {
                return ((STEMPFINGERPRINTRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPFINGERPRINTRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPFINGERPRINTRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPFINGERPRINTRowChanged != null)) {
                    this.STEMPFINGERPRINTRowChanged(this, new STEMPFINGERPRINTRowChangeEvent(((STEMPFINGERPRINTRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPFINGERPRINTRowChanging != null)) {
                    this.STEMPFINGERPRINTRowChanging(this, new STEMPFINGERPRINTRowChangeEvent(((STEMPFINGERPRINTRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPFINGERPRINTRowDeleted != null)) {
                    this.STEMPFINGERPRINTRowDeleted(this, new STEMPFINGERPRINTRowChangeEvent(((STEMPFINGERPRINTRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPFINGERPRINTRowDeleting != null)) {
                    this.STEMPFINGERPRINTRowDeleting(this, new STEMPFINGERPRINTRowChangeEvent(((STEMPFINGERPRINTRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPFINGERPRINTRow(STEMPFINGERPRINTRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPFINGERPRINTRow : global::System.Data.DataRow {

            private STEMPFINGERPRINTDataTable tableSTEMPFINGERPRINT;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPFINGERPRINTRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPFINGERPRINT = ((STEMPFINGERPRINTDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPFINGERPRINT.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPFINGERPRINT\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPFINGERPRINT.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public byte[] template {
                get {
                    try {
                        return ((byte[])(this[this.tableSTEMPFINGERPRINT.templateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'template\' in table \'STEMPFINGERPRINT\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPFINGERPRINT.templateColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPFINGERPRINTRowChangeEvent : global::System.EventArgs {

            private STEMPFINGERPRINTRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPFINGERPRINTRowChangeEvent(STEMPFINGERPRINTRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPFINGERPRINTRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPHISTORYDataTable : global::System.Data.TypedTableBase<STEMPHISTORYRow> {

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPHISTORYRowChangeEventHandler STEMPHISTORYRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPHISTORYRowChangeEventHandler STEMPHISTORYRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPHISTORYRowChangeEventHandler STEMPHISTORYRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPHISTORYRowChangeEventHandler STEMPHISTORYRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPHISTORYDataTable() {
                this.TableName = "STEMPHISTORY";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPHISTORYDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPHISTORYRow this[int index] {
                get {
                    return ((STEMPHISTORYRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPHISTORYRow(STEMPHISTORYRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPHISTORYDataTable cln = ((STEMPHISTORYDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPHISTORYDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPHISTORYRow NewSTEMPHISTORYRow() {
                return ((STEMPHISTORYRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPHISTORYRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPHISTORYRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPHISTORYRowChanged != null)) {
                    this.STEMPHISTORYRowChanged(this, new STEMPHISTORYRowChangeEvent(((STEMPHISTORYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPHISTORYRowChanging != null)) {
                    this.STEMPHISTORYRowChanging(this, new STEMPHISTORYRowChangeEvent(((STEMPHISTORYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPHISTORYRowDeleted != null)) {
                    this.STEMPHISTORYRowDeleted(this, new STEMPHISTORYRowChangeEvent(((STEMPHISTORYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPHISTORYRowDeleting != null)) {
                    this.STEMPHISTORYRowDeleting(this, new STEMPHISTORYRowChangeEvent(((STEMPHISTORYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPHISTORYRow(STEMPHISTORYRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPHISTORYRow : global::System.Data.DataRow {

            private STEMPHISTORYDataTable tableSTEMPHISTORY;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPHISTORYRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPHISTORY = ((STEMPHISTORYDataTable)(this.Table));
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPHISTORYRowChangeEvent : global::System.EventArgs {

            private STEMPHISTORYRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPHISTORYRowChangeEvent(STEMPHISTORYRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPHISTORYRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPLEAVEDataTable : global::System.Data.TypedTableBase<STEMPLEAVERow> {

            private global::System.Data.DataColumn columnallowance;

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnleave_id;

            private global::System.Data.DataColumn columnleave_year;

            private global::System.Data.DataColumn columnowner_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLEAVERowChangeEventHandler STEMPLEAVERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLEAVERowChangeEventHandler STEMPLEAVERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLEAVERowChangeEventHandler STEMPLEAVERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLEAVERowChangeEventHandler STEMPLEAVERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLEAVEDataTable() {
                this.TableName = "STEMPLEAVE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPLEAVEDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn allowanceColumn {
                get {
                    return this.columnallowance;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_byColumn {
                get {
                    return this.columncreated_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn leave_idColumn {
                get {
                    return this.columnleave_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn leave_yearColumn {
                get {
                    return this.columnleave_year;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLEAVERow this[int index] {
                get {
                    return ((STEMPLEAVERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPLEAVERow(STEMPLEAVERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPLEAVEDataTable cln = ((STEMPLEAVEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPLEAVEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnallowance = base.Columns["allowance"];
                this.columncreated_by = base.Columns["created_by"];
                this.columncreated_on = base.Columns["created_on"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnleave_id = base.Columns["leave_id"];
                this.columnleave_year = base.Columns["leave_year"];
                this.columnowner_id = base.Columns["owner_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnallowance = new global::System.Data.DataColumn("allowance", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnallowance);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnleave_id = new global::System.Data.DataColumn("leave_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnleave_id);
                this.columnleave_year = new global::System.Data.DataColumn("leave_year", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnleave_year);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLEAVERow NewSTEMPLEAVERow() {
                return ((STEMPLEAVERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPLEAVERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPLEAVERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPLEAVERowChanged != null)) {
                    this.STEMPLEAVERowChanged(this, new STEMPLEAVERowChangeEvent(((STEMPLEAVERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPLEAVERowChanging != null)) {
                    this.STEMPLEAVERowChanging(this, new STEMPLEAVERowChangeEvent(((STEMPLEAVERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPLEAVERowDeleted != null)) {
                    this.STEMPLEAVERowDeleted(this, new STEMPLEAVERowChangeEvent(((STEMPLEAVERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPLEAVERowDeleting != null)) {
                    this.STEMPLEAVERowDeleting(this, new STEMPLEAVERowChangeEvent(((STEMPLEAVERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPLEAVERow(STEMPLEAVERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPLEAVERow : global::System.Data.DataRow {

            private STEMPLEAVEDataTable tableSTEMPLEAVE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPLEAVERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPLEAVE = ((STEMPLEAVEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal allowance {
                get {
                    try {
                        return ((decimal)(this[this.tableSTEMPLEAVE.allowanceColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'allowance\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.allowanceColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int created_by {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLEAVE.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPLEAVE.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLEAVE.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int leave_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLEAVE.leave_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'leave_id\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.leave_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int leave_year {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLEAVE.leave_yearColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'leave_year\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.leave_yearColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLEAVE.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEMPLEAVE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLEAVE.owner_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPLEAVERowChangeEvent : global::System.EventArgs {

            private STEMPLEAVERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLEAVERowChangeEvent(STEMPLEAVERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLEAVERow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPLOYEELOGDataTable : global::System.Data.TypedTableBase<STEMPLOYEELOGRow> {

            private global::System.Data.DataColumn columncheck_out;

            private global::System.Data.DataColumn columncheckin_message;

            private global::System.Data.DataColumn columncheckin_point_name;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnsequence_no;

            private global::System.Data.DataColumn columnvisit_date;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLOYEELOGRowChangeEventHandler STEMPLOYEELOGRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLOYEELOGRowChangeEventHandler STEMPLOYEELOGRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLOYEELOGRowChangeEventHandler STEMPLOYEELOGRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPLOYEELOGRowChangeEventHandler STEMPLOYEELOGRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLOYEELOGDataTable() {
                this.TableName = "STEMPLOYEELOG";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPLOYEELOGDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn check_outColumn {
                get {
                    return this.columncheck_out;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn checkin_messageColumn {
                get {
                    return this.columncheckin_message;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn checkin_point_nameColumn {
                get {
                    return this.columncheckin_point_name;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sequence_noColumn {
                get {
                    return this.columnsequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn visit_dateColumn {
                get {
                    return this.columnvisit_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLOYEELOGRow this[int index] {
                get {
                    return ((STEMPLOYEELOGRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPLOYEELOGRow(STEMPLOYEELOGRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLOYEELOGRow FindBysequence_no(int sequence_no) {
                return ((STEMPLOYEELOGRow)(this.Rows.Find(new object[] {
                            sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPLOYEELOGDataTable cln = ((STEMPLOYEELOGDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPLOYEELOGDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncheck_out = base.Columns["check_out"];
                this.columncheckin_message = base.Columns["checkin_message"];
                this.columncheckin_point_name = base.Columns["checkin_point_name"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnsequence_no = base.Columns["sequence_no"];
                this.columnvisit_date = base.Columns["visit_date"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncheck_out = new global::System.Data.DataColumn("check_out", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncheck_out);
                this.columncheckin_message = new global::System.Data.DataColumn("checkin_message", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncheckin_message);
                this.columncheckin_point_name = new global::System.Data.DataColumn("checkin_point_name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncheckin_point_name);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnsequence_no = new global::System.Data.DataColumn("sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsequence_no);
                this.columnvisit_date = new global::System.Data.DataColumn("visit_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvisit_date);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnsequence_no}, true));
                this.columnsequence_no.AutoIncrement = true;
                this.columnsequence_no.AutoIncrementSeed = -1;
                this.columnsequence_no.AutoIncrementStep = -1;
                this.columnsequence_no.AllowDBNull = false;
                this.columnsequence_no.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLOYEELOGRow NewSTEMPLOYEELOGRow() {
                return ((STEMPLOYEELOGRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPLOYEELOGRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPLOYEELOGRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPLOYEELOGRowChanged != null)) {
                    this.STEMPLOYEELOGRowChanged(this, new STEMPLOYEELOGRowChangeEvent(((STEMPLOYEELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPLOYEELOGRowChanging != null)) {
                    this.STEMPLOYEELOGRowChanging(this, new STEMPLOYEELOGRowChangeEvent(((STEMPLOYEELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPLOYEELOGRowDeleted != null)) {
                    this.STEMPLOYEELOGRowDeleted(this, new STEMPLOYEELOGRowChangeEvent(((STEMPLOYEELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPLOYEELOGRowDeleting != null)) {
                    this.STEMPLOYEELOGRowDeleting(this, new STEMPLOYEELOGRowChangeEvent(((STEMPLOYEELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPLOYEELOGRow(STEMPLOYEELOGRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPLOYEELOGRow : global::System.Data.DataRow {

            private STEMPLOYEELOGDataTable tableSTEMPLOYEELOG;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPLOYEELOGRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPLOYEELOG = ((STEMPLOYEELOGDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime check_out {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPLOYEELOG.check_outColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'check_out\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.check_outColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string checkin_message {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPLOYEELOG.checkin_messageColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'checkin_message\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.checkin_messageColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string checkin_point_name {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPLOYEELOG.checkin_point_nameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'checkin_point_name\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.checkin_point_nameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLOYEELOG.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLOYEELOG.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPLOYEELOG.sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sequence_no\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime visit_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPLOYEELOG.visit_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'visit_date\' in table \'STEMPLOYEELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPLOYEELOG.visit_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ischeck_outNull() {
                return this.IsNull(this.tableSTEMPLOYEELOG.check_outColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcheck_outNull() {
                this[this.tableSTEMPLOYEELOG.check_outColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ischeckin_messageNull() {
                return this.IsNull(this.tableSTEMPLOYEELOG.checkin_messageColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcheckin_messageNull() {
                this[this.tableSTEMPLOYEELOG.checkin_messageColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPLOYEELOGRowChangeEvent : global::System.EventArgs {

            private STEMPLOYEELOGRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLOYEELOGRowChangeEvent(STEMPLOYEELOGRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPLOYEELOGRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPSETTINGSDataTable : global::System.Data.TypedTableBase<STEMPSETTINGSRow> {

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnsetting;

            private global::System.Data.DataColumn columnsetting_type;

            private global::System.Data.DataColumn columntype_id2;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPSETTINGSRowChangeEventHandler STEMPSETTINGSRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPSETTINGSRowChangeEventHandler STEMPSETTINGSRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPSETTINGSRowChangeEventHandler STEMPSETTINGSRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPSETTINGSRowChangeEventHandler STEMPSETTINGSRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPSETTINGSDataTable() {
                this.TableName = "STEMPSETTINGS";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPSETTINGSDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_byColumn {
                get {
                    return this.columncreated_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn settingColumn {
                get {
                    return this.columnsetting;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn setting_typeColumn {
                get {
                    return this.columnsetting_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_id2Column {
                get {
                    return this.columntype_id2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPSETTINGSRow this[int index] {
                get {
                    return ((STEMPSETTINGSRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPSETTINGSRow(STEMPSETTINGSRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPSETTINGSRow FindByemp_idsetting_type(int emp_id, int setting_type) {
                return ((STEMPSETTINGSRow)(this.Rows.Find(new object[] {
                            emp_id, setting_type})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPSETTINGSDataTable cln = ((STEMPSETTINGSDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPSETTINGSDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncreated_by = base.Columns["created_by"];
                this.columncreated_on = base.Columns["created_on"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnsetting = base.Columns["setting"];
                this.columnsetting_type = base.Columns["setting_type"];
                this.columntype_id2 = base.Columns["type_id2"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnsetting = new global::System.Data.DataColumn("setting", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsetting);
                this.columnsetting_type = new global::System.Data.DataColumn("setting_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsetting_type);
                this.columntype_id2 = new global::System.Data.DataColumn("type_id2", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_id2);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnemp_id,
                            this.columnsetting_type}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPSETTINGSRow NewSTEMPSETTINGSRow() {
                return ((STEMPSETTINGSRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPSETTINGSRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPSETTINGSRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPSETTINGSRowChanged != null)) {
                    this.STEMPSETTINGSRowChanged(this, new STEMPSETTINGSRowChangeEvent(((STEMPSETTINGSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPSETTINGSRowChanging != null)) {
                    this.STEMPSETTINGSRowChanging(this, new STEMPSETTINGSRowChangeEvent(((STEMPSETTINGSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPSETTINGSRowDeleted != null)) {
                    this.STEMPSETTINGSRowDeleted(this, new STEMPSETTINGSRowChangeEvent(((STEMPSETTINGSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPSETTINGSRowDeleting != null)) {
                    this.STEMPSETTINGSRowDeleting(this, new STEMPSETTINGSRowChangeEvent(((STEMPSETTINGSRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPSETTINGSRow(STEMPSETTINGSRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPSETTINGSRow : global::System.Data.DataRow {

            private STEMPSETTINGSDataTable tableSTEMPSETTINGS;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPSETTINGSRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPSETTINGS = ((STEMPSETTINGSDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPSETTINGS.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STEMPSETTINGS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPSETTINGS.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPSETTINGS.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEMPSETTINGS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPSETTINGS.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPSETTINGS.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPSETTINGS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPSETTINGS.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string setting {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPSETTINGS.settingColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'setting\' in table \'STEMPSETTINGS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPSETTINGS.settingColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int setting_type {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPSETTINGS.setting_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'setting_type\' in table \'STEMPSETTINGS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPSETTINGS.setting_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int type_id2 {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPSETTINGS.type_id2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_id2\' in table \'STEMPSETTINGS\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPSETTINGS.type_id2Column] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPSETTINGSRowChangeEvent : global::System.EventArgs {

            private STEMPSETTINGSRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPSETTINGSRowChangeEvent(STEMPSETTINGSRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPSETTINGSRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPTASKDataTable : global::System.Data.TypedTableBase<STEMPTASKRow> {

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columncovering_for_emp_id;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columndue_date;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnend_date;

            private global::System.Data.DataColumn columnfinished_by;

            private global::System.Data.DataColumn columnfinished_on;

            private global::System.Data.DataColumn columnmember_id;

            private global::System.Data.DataColumn columnneeds_cover;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnrecurring_end_date;

            private global::System.Data.DataColumn columnrecurring_last_date;

            private global::System.Data.DataColumn columnrecurring_task_id;

            private global::System.Data.DataColumn columnrecurring_time_quantity;

            private global::System.Data.DataColumn columnrecurring_time_unit;

            private global::System.Data.DataColumn columnstart_date;

            private global::System.Data.DataColumn columnsubject;

            private global::System.Data.DataColumn columntask;

            private global::System.Data.DataColumn columntask_id;

            private global::System.Data.DataColumn columntask_status;

            private global::System.Data.DataColumn columntask_type;

            private global::System.Data.DataColumn columncreator;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPTASKRowChangeEventHandler STEMPTASKRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPTASKRowChangeEventHandler STEMPTASKRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPTASKRowChangeEventHandler STEMPTASKRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPTASKRowChangeEventHandler STEMPTASKRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPTASKDataTable() {
                this.TableName = "STEMPTASK";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPTASKDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_byColumn {
                get {
                    return this.columncreated_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn covering_for_emp_idColumn {
                get {
                    return this.columncovering_for_emp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn due_dateColumn {
                get {
                    return this.columndue_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn end_dateColumn {
                get {
                    return this.columnend_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn finished_byColumn {
                get {
                    return this.columnfinished_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn finished_onColumn {
                get {
                    return this.columnfinished_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn member_idColumn {
                get {
                    return this.columnmember_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn needs_coverColumn {
                get {
                    return this.columnneeds_cover;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn recurring_end_dateColumn {
                get {
                    return this.columnrecurring_end_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn recurring_last_dateColumn {
                get {
                    return this.columnrecurring_last_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn recurring_task_idColumn {
                get {
                    return this.columnrecurring_task_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn recurring_time_quantityColumn {
                get {
                    return this.columnrecurring_time_quantity;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn recurring_time_unitColumn {
                get {
                    return this.columnrecurring_time_unit;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn start_dateColumn {
                get {
                    return this.columnstart_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn subjectColumn {
                get {
                    return this.columnsubject;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn taskColumn {
                get {
                    return this.columntask;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn task_idColumn {
                get {
                    return this.columntask_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn task_statusColumn {
                get {
                    return this.columntask_status;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn task_typeColumn {
                get {
                    return this.columntask_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn creatorColumn {
                get {
                    return this.columncreator;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPTASKRow this[int index] {
                get {
                    return ((STEMPTASKRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPTASKRow(STEMPTASKRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPTASKRow FindBytask_id(int task_id) {
                return ((STEMPTASKRow)(this.Rows.Find(new object[] {
                            task_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPTASKDataTable cln = ((STEMPTASKDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPTASKDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncreated_by = base.Columns["created_by"];
                this.columncovering_for_emp_id = base.Columns["covering_for_emp_id"];
                this.columncreated_on = base.Columns["created_on"];
                this.columndue_date = base.Columns["due_date"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnend_date = base.Columns["end_date"];
                this.columnfinished_by = base.Columns["finished_by"];
                this.columnfinished_on = base.Columns["finished_on"];
                this.columnmember_id = base.Columns["member_id"];
                this.columnneeds_cover = base.Columns["needs_cover"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnrecurring_end_date = base.Columns["recurring_end_date"];
                this.columnrecurring_last_date = base.Columns["recurring_last_date"];
                this.columnrecurring_task_id = base.Columns["recurring_task_id"];
                this.columnrecurring_time_quantity = base.Columns["recurring_time_quantity"];
                this.columnrecurring_time_unit = base.Columns["recurring_time_unit"];
                this.columnstart_date = base.Columns["start_date"];
                this.columnsubject = base.Columns["subject"];
                this.columntask = base.Columns["task"];
                this.columntask_id = base.Columns["task_id"];
                this.columntask_status = base.Columns["task_status"];
                this.columntask_type = base.Columns["task_type"];
                this.columncreator = base.Columns["creator"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columncovering_for_emp_id = new global::System.Data.DataColumn("covering_for_emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncovering_for_emp_id);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columndue_date = new global::System.Data.DataColumn("due_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndue_date);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnend_date = new global::System.Data.DataColumn("end_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnend_date);
                this.columnfinished_by = new global::System.Data.DataColumn("finished_by", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfinished_by);
                this.columnfinished_on = new global::System.Data.DataColumn("finished_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfinished_on);
                this.columnmember_id = new global::System.Data.DataColumn("member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_id);
                this.columnneeds_cover = new global::System.Data.DataColumn("needs_cover", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnneeds_cover);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnrecurring_end_date = new global::System.Data.DataColumn("recurring_end_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrecurring_end_date);
                this.columnrecurring_last_date = new global::System.Data.DataColumn("recurring_last_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrecurring_last_date);
                this.columnrecurring_task_id = new global::System.Data.DataColumn("recurring_task_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrecurring_task_id);
                this.columnrecurring_time_quantity = new global::System.Data.DataColumn("recurring_time_quantity", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrecurring_time_quantity);
                this.columnrecurring_time_unit = new global::System.Data.DataColumn("recurring_time_unit", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrecurring_time_unit);
                this.columnstart_date = new global::System.Data.DataColumn("start_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_date);
                this.columnsubject = new global::System.Data.DataColumn("subject", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsubject);
                this.columntask = new global::System.Data.DataColumn("task", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntask);
                this.columntask_id = new global::System.Data.DataColumn("task_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntask_id);
                this.columntask_status = new global::System.Data.DataColumn("task_status", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntask_status);
                this.columntask_type = new global::System.Data.DataColumn("task_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntask_type);
                this.columncreator = new global::System.Data.DataColumn("creator", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreator);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columntask_id}, true));
                this.columntask_id.AutoIncrement = true;
                this.columntask_id.AutoIncrementSeed = -1;
                this.columntask_id.AutoIncrementStep = -1;
                this.columntask_id.AllowDBNull = false;
                this.columntask_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPTASKRow NewSTEMPTASKRow() {
                return ((STEMPTASKRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPTASKRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPTASKRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPTASKRowChanged != null)) {
                    this.STEMPTASKRowChanged(this, new STEMPTASKRowChangeEvent(((STEMPTASKRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPTASKRowChanging != null)) {
                    this.STEMPTASKRowChanging(this, new STEMPTASKRowChangeEvent(((STEMPTASKRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPTASKRowDeleted != null)) {
                    this.STEMPTASKRowDeleted(this, new STEMPTASKRowChangeEvent(((STEMPTASKRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPTASKRowDeleting != null)) {
                    this.STEMPTASKRowDeleting(this, new STEMPTASKRowChangeEvent(((STEMPTASKRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPTASKRow(STEMPTASKRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPTASKRow : global::System.Data.DataRow {

            private STEMPTASKDataTable tableSTEMPTASK;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPTASKRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPTASK = ((STEMPTASKDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPTASK.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int covering_for_emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.covering_for_emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'covering_for_emp_id\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.covering_for_emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime due_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.due_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'due_date\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.due_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime end_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.end_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'end_date\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.end_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int finished_by {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.finished_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'finished_by\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.finished_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime finished_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.finished_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'finished_on\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.finished_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.member_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'member_id\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.member_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool needs_cover {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMPTASK.needs_coverColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'needs_cover\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.needs_coverColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime recurring_end_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.recurring_end_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'recurring_end_date\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.recurring_end_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime recurring_last_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.recurring_last_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'recurring_last_date\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.recurring_last_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int recurring_task_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.recurring_task_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'recurring_task_id\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.recurring_task_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int recurring_time_quantity {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.recurring_time_quantityColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'recurring_time_quantity\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.recurring_time_quantityColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int recurring_time_unit {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.recurring_time_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'recurring_time_unit\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.recurring_time_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime start_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPTASK.start_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'start_date\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.start_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string subject {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPTASK.subjectColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'subject\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.subjectColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string task {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPTASK.taskColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'task\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.taskColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int task_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.task_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'task_id\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.task_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int task_status {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.task_statusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'task_status\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.task_statusColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int task_type {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPTASK.task_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'task_type\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.task_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string creator {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPTASK.creatorColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'creator\' in table \'STEMPTASK\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPTASK.creatorColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscovering_for_emp_idNull() {
                return this.IsNull(this.tableSTEMPTASK.covering_for_emp_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcovering_for_emp_idNull() {
                this[this.tableSTEMPTASK.covering_for_emp_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isdue_dateNull() {
                return this.IsNull(this.tableSTEMPTASK.due_dateColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setdue_dateNull() {
                this[this.tableSTEMPTASK.due_dateColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isend_dateNull() {
                return this.IsNull(this.tableSTEMPTASK.end_dateColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setend_dateNull() {
                this[this.tableSTEMPTASK.end_dateColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isfinished_byNull() {
                return this.IsNull(this.tableSTEMPTASK.finished_byColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setfinished_byNull() {
                this[this.tableSTEMPTASK.finished_byColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isfinished_onNull() {
                return this.IsNull(this.tableSTEMPTASK.finished_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setfinished_onNull() {
                this[this.tableSTEMPTASK.finished_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ismember_idNull() {
                return this.IsNull(this.tableSTEMPTASK.member_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setmember_idNull() {
                this[this.tableSTEMPTASK.member_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isowner_idNull() {
                return this.IsNull(this.tableSTEMPTASK.owner_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setowner_idNull() {
                this[this.tableSTEMPTASK.owner_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isrecurring_end_dateNull() {
                return this.IsNull(this.tableSTEMPTASK.recurring_end_dateColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setrecurring_end_dateNull() {
                this[this.tableSTEMPTASK.recurring_end_dateColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isrecurring_last_dateNull() {
                return this.IsNull(this.tableSTEMPTASK.recurring_last_dateColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setrecurring_last_dateNull() {
                this[this.tableSTEMPTASK.recurring_last_dateColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isrecurring_task_idNull() {
                return this.IsNull(this.tableSTEMPTASK.recurring_task_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setrecurring_task_idNull() {
                this[this.tableSTEMPTASK.recurring_task_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isstart_dateNull() {
                return this.IsNull(this.tableSTEMPTASK.start_dateColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setstart_dateNull() {
                this[this.tableSTEMPTASK.start_dateColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IssubjectNull() {
                return this.IsNull(this.tableSTEMPTASK.subjectColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetsubjectNull() {
                this[this.tableSTEMPTASK.subjectColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IstaskNull() {
                return this.IsNull(this.tableSTEMPTASK.taskColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SettaskNull() {
                this[this.tableSTEMPTASK.taskColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPTASKRowChangeEvent : global::System.EventArgs {

            private STEMPTASKRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPTASKRowChangeEvent(STEMPTASKRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPTASKRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STNEEDSCOVERDataTable : global::System.Data.TypedTableBase<STNEEDSCOVERRow> {

            private global::System.Data.DataColumn columnabsence_id;

            private global::System.Data.DataColumn columnitem_type;

            private global::System.Data.DataColumn columnitem_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STNEEDSCOVERRowChangeEventHandler STNEEDSCOVERRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STNEEDSCOVERRowChangeEventHandler STNEEDSCOVERRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STNEEDSCOVERRowChangeEventHandler STNEEDSCOVERRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STNEEDSCOVERRowChangeEventHandler STNEEDSCOVERRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERDataTable() {
                this.TableName = "STNEEDSCOVER";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STNEEDSCOVERDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn absence_idColumn {
                get {
                    return this.columnabsence_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn item_typeColumn {
                get {
                    return this.columnitem_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn item_idColumn {
                get {
                    return this.columnitem_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERRow this[int index] {
                get {
                    return ((STNEEDSCOVERRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTNEEDSCOVERRow(STNEEDSCOVERRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERRow FindByitem_typeitem_id(int item_type, int item_id) {
                return ((STNEEDSCOVERRow)(this.Rows.Find(new object[] {
                            item_type, item_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERRow FindByabsence_id(int absence_id) {
                return ((STNEEDSCOVERRow)(this.Rows.Find(new object[] {
                            absence_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STNEEDSCOVERDataTable cln = ((STNEEDSCOVERDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STNEEDSCOVERDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnabsence_id = base.Columns["absence_id"];
                this.columnitem_type = base.Columns["item_type"];
                this.columnitem_id = base.Columns["item_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnabsence_id = new global::System.Data.DataColumn("absence_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnabsence_id);
                this.columnitem_type = new global::System.Data.DataColumn("item_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnitem_type);
                this.columnitem_id = new global::System.Data.DataColumn("item_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnitem_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnitem_type,
                            this.columnitem_id}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERRow NewSTNEEDSCOVERRow() {
                return ((STNEEDSCOVERRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STNEEDSCOVERRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STNEEDSCOVERRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STNEEDSCOVERRowChanged != null)) {
                    this.STNEEDSCOVERRowChanged(this, new STNEEDSCOVERRowChangeEvent(((STNEEDSCOVERRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STNEEDSCOVERRowChanging != null)) {
                    this.STNEEDSCOVERRowChanging(this, new STNEEDSCOVERRowChangeEvent(((STNEEDSCOVERRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STNEEDSCOVERRowDeleted != null)) {
                    this.STNEEDSCOVERRowDeleted(this, new STNEEDSCOVERRowChangeEvent(((STNEEDSCOVERRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STNEEDSCOVERRowDeleting != null)) {
                    this.STNEEDSCOVERRowDeleting(this, new STNEEDSCOVERRowChangeEvent(((STNEEDSCOVERRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTNEEDSCOVERRow(STNEEDSCOVERRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STNEEDSCOVERRow : global::System.Data.DataRow {

            private STNEEDSCOVERDataTable tableSTNEEDSCOVER;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STNEEDSCOVERRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTNEEDSCOVER = ((STNEEDSCOVERDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int absence_id {
                get {
                    try {
                        return ((int)(this[this.tableSTNEEDSCOVER.absence_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'absence_id\' in table \'STNEEDSCOVER\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTNEEDSCOVER.absence_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int item_type {
                get {
                    try {
                        return ((int)(this[this.tableSTNEEDSCOVER.item_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'item_type\' in table \'STNEEDSCOVER\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTNEEDSCOVER.item_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int item_id {
                get {
                    try {
                        return ((int)(this[this.tableSTNEEDSCOVER.item_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'item_id\' in table \'STNEEDSCOVER\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTNEEDSCOVER.item_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STNEEDSCOVERRowChangeEvent : global::System.EventArgs {

            private STNEEDSCOVERRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERRowChangeEvent(STNEEDSCOVERRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STNEEDSCOVERRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STSCHEDULEDataTable : global::System.Data.TypedTableBase<STSCHEDULERow> {

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnschedule_type;

            private global::System.Data.DataColumn columnstart_date;

            private global::System.Data.DataColumn columnstop_date;

            private global::System.Data.DataColumn columnbookable;

            private global::System.Data.DataColumn columncal_note;

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnschedule_id;

            private global::System.Data.DataColumn columnd;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEDULERowChangeEventHandler STSCHEDULERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEDULERowChangeEventHandler STSCHEDULERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEDULERowChangeEventHandler STSCHEDULERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEDULERowChangeEventHandler STSCHEDULERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEDULEDataTable() {
                this.TableName = "STSCHEDULE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEDULEDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn schedule_typeColumn {
                get {
                    return this.columnschedule_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn start_dateColumn {
                get {
                    return this.columnstart_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn stop_dateColumn {
                get {
                    return this.columnstop_date;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn bookableColumn {
                get {
                    return this.columnbookable;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn cal_noteColumn {
                get {
                    return this.columncal_note;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_byColumn {
                get {
                    return this.columncreated_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn schedule_idColumn {
                get {
                    return this.columnschedule_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn dColumn {
                get {
                    return this.columnd;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEDULERow this[int index] {
                get {
                    return ((STSCHEDULERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTSCHEDULERow(STSCHEDULERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEDULERow FindByschedule_id(int schedule_id) {
                return ((STSCHEDULERow)(this.Rows.Find(new object[] {
                            schedule_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STSCHEDULEDataTable cln = ((STSCHEDULEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STSCHEDULEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnemp_id = base.Columns["emp_id"];
                this.columnschedule_type = base.Columns["schedule_type"];
                this.columnstart_date = base.Columns["start_date"];
                this.columnstop_date = base.Columns["stop_date"];
                this.columnbookable = base.Columns["bookable"];
                this.columncal_note = base.Columns["cal_note"];
                this.columncreated_by = base.Columns["created_by"];
                this.columndescription = base.Columns["description"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnschedule_id = base.Columns["schedule_id"];
                this.columnd = base.Columns["d"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnschedule_type = new global::System.Data.DataColumn("schedule_type", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnschedule_type);
                this.columnstart_date = new global::System.Data.DataColumn("start_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_date);
                this.columnstop_date = new global::System.Data.DataColumn("stop_date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstop_date);
                this.columnbookable = new global::System.Data.DataColumn("bookable", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbookable);
                this.columncal_note = new global::System.Data.DataColumn("cal_note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncal_note);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnschedule_id = new global::System.Data.DataColumn("schedule_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnschedule_id);
                this.columnd = new global::System.Data.DataColumn("d", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnd);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnschedule_id}, true));
                this.columnschedule_id.AutoIncrement = true;
                this.columnschedule_id.AutoIncrementSeed = -1;
                this.columnschedule_id.AutoIncrementStep = -1;
                this.columnschedule_id.AllowDBNull = false;
                this.columnschedule_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEDULERow NewSTSCHEDULERow() {
                return ((STSCHEDULERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STSCHEDULERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STSCHEDULERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STSCHEDULERowChanged != null)) {
                    this.STSCHEDULERowChanged(this, new STSCHEDULERowChangeEvent(((STSCHEDULERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STSCHEDULERowChanging != null)) {
                    this.STSCHEDULERowChanging(this, new STSCHEDULERowChangeEvent(((STSCHEDULERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STSCHEDULERowDeleted != null)) {
                    this.STSCHEDULERowDeleted(this, new STSCHEDULERowChangeEvent(((STSCHEDULERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STSCHEDULERowDeleting != null)) {
                    this.STSCHEDULERowDeleting(this, new STSCHEDULERowChangeEvent(((STSCHEDULERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTSCHEDULERow(STSCHEDULERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSCHEDULERow : global::System.Data.DataRow {

            private STSCHEDULEDataTable tableSTSCHEDULE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEDULERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSCHEDULE = ((STSCHEDULEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEDULE.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int schedule_type {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEDULE.schedule_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'schedule_type\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.schedule_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime start_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTSCHEDULE.start_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'start_date\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.start_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime stop_date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTSCHEDULE.stop_dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'stop_date\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.stop_dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool bookable {
                get {
                    try {
                        return ((bool)(this[this.tableSTSCHEDULE.bookableColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'bookable\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.bookableColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string cal_note {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEDULE.cal_noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'cal_note\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.cal_noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEDULE.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEDULE.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEDULE.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int schedule_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEDULE.schedule_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'schedule_id\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.schedule_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime d {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTSCHEDULE.dColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'d\' in table \'STSCHEDULE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEDULE.dColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isemp_idNull() {
                return this.IsNull(this.tableSTSCHEDULE.emp_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setemp_idNull() {
                this[this.tableSTSCHEDULE.emp_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscal_noteNull() {
                return this.IsNull(this.tableSTSCHEDULE.cal_noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcal_noteNull() {
                this[this.tableSTSCHEDULE.cal_noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsdescriptionNull() {
                return this.IsNull(this.tableSTSCHEDULE.descriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetdescriptionNull() {
                this[this.tableSTSCHEDULE.descriptionColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STSCHEDULERowChangeEvent : global::System.EventArgs {

            private STSCHEDULERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEDULERowChangeEvent(STSCHEDULERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEDULERow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPCHANGELOGDataTable : global::System.Data.TypedTableBase<STEMPCHANGELOGRow> {

            private global::System.Data.DataColumn columnchanged_by;

            private global::System.Data.DataColumn columnchanged_on;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnfield_key;

            private global::System.Data.DataColumn columnlog_id;

            private global::System.Data.DataColumn columnnew_value;

            private global::System.Data.DataColumn columnold_value;

            private global::System.Data.DataColumn columnowner_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPCHANGELOGRowChangeEventHandler STEMPCHANGELOGRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPCHANGELOGRowChangeEventHandler STEMPCHANGELOGRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPCHANGELOGRowChangeEventHandler STEMPCHANGELOGRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPCHANGELOGRowChangeEventHandler STEMPCHANGELOGRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPCHANGELOGDataTable() {
                this.TableName = "STEMPCHANGELOG";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPCHANGELOGDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn changed_byColumn {
                get {
                    return this.columnchanged_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn changed_onColumn {
                get {
                    return this.columnchanged_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn field_keyColumn {
                get {
                    return this.columnfield_key;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn log_idColumn {
                get {
                    return this.columnlog_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn new_valueColumn {
                get {
                    return this.columnnew_value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn old_valueColumn {
                get {
                    return this.columnold_value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPCHANGELOGRow this[int index] {
                get {
                    return ((STEMPCHANGELOGRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPCHANGELOGRow(STEMPCHANGELOGRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPCHANGELOGDataTable cln = ((STEMPCHANGELOGDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPCHANGELOGDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnchanged_by = base.Columns["changed_by"];
                this.columnchanged_on = base.Columns["changed_on"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnfield_key = base.Columns["field_key"];
                this.columnlog_id = base.Columns["log_id"];
                this.columnnew_value = base.Columns["new_value"];
                this.columnold_value = base.Columns["old_value"];
                this.columnowner_id = base.Columns["owner_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnchanged_by = new global::System.Data.DataColumn("changed_by", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnchanged_by);
                this.columnchanged_on = new global::System.Data.DataColumn("changed_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnchanged_on);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnfield_key = new global::System.Data.DataColumn("field_key", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfield_key);
                this.columnlog_id = new global::System.Data.DataColumn("log_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlog_id);
                this.columnnew_value = new global::System.Data.DataColumn("new_value", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnew_value);
                this.columnold_value = new global::System.Data.DataColumn("old_value", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnold_value);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPCHANGELOGRow NewSTEMPCHANGELOGRow() {
                return ((STEMPCHANGELOGRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPCHANGELOGRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPCHANGELOGRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPCHANGELOGRowChanged != null)) {
                    this.STEMPCHANGELOGRowChanged(this, new STEMPCHANGELOGRowChangeEvent(((STEMPCHANGELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPCHANGELOGRowChanging != null)) {
                    this.STEMPCHANGELOGRowChanging(this, new STEMPCHANGELOGRowChangeEvent(((STEMPCHANGELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPCHANGELOGRowDeleted != null)) {
                    this.STEMPCHANGELOGRowDeleted(this, new STEMPCHANGELOGRowChangeEvent(((STEMPCHANGELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPCHANGELOGRowDeleting != null)) {
                    this.STEMPCHANGELOGRowDeleting(this, new STEMPCHANGELOGRowChangeEvent(((STEMPCHANGELOGRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPCHANGELOGRow(STEMPCHANGELOGRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPCHANGELOGRow : global::System.Data.DataRow {

            private STEMPCHANGELOGDataTable tableSTEMPCHANGELOG;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPCHANGELOGRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPCHANGELOG = ((STEMPCHANGELOGDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int changed_by {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPCHANGELOG.changed_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'changed_by\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.changed_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime changed_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPCHANGELOG.changed_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'changed_on\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.changed_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPCHANGELOG.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string field_key {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPCHANGELOG.field_keyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'field_key\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.field_keyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int log_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPCHANGELOG.log_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'log_id\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.log_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string new_value {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPCHANGELOG.new_valueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'new_value\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.new_valueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string old_value {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPCHANGELOG.old_valueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'old_value\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.old_valueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPCHANGELOG.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEMPCHANGELOG\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPCHANGELOG.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnew_valueNull() {
                return this.IsNull(this.tableSTEMPCHANGELOG.new_valueColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnew_valueNull() {
                this[this.tableSTEMPCHANGELOG.new_valueColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isold_valueNull() {
                return this.IsNull(this.tableSTEMPCHANGELOG.old_valueColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setold_valueNull() {
                this[this.tableSTEMPCHANGELOG.old_valueColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPCHANGELOGRowChangeEvent : global::System.EventArgs {

            private STEMPCHANGELOGRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPCHANGELOGRowChangeEvent(STEMPCHANGELOGRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPCHANGELOGRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPGROUPDataTable : global::System.Data.TypedTableBase<STEMPGROUPRow> {

            private global::System.Data.DataColumn columnemp_group_id;

            private global::System.Data.DataColumn columnemp_group_name;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPGROUPRowChangeEventHandler STEMPGROUPRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPGROUPRowChangeEventHandler STEMPGROUPRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPGROUPRowChangeEventHandler STEMPGROUPRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPGROUPRowChangeEventHandler STEMPGROUPRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPGROUPDataTable() {
                this.TableName = "STEMPGROUP";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPGROUPDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_group_idColumn {
                get {
                    return this.columnemp_group_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_group_nameColumn {
                get {
                    return this.columnemp_group_name;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPGROUPRow this[int index] {
                get {
                    return ((STEMPGROUPRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPGROUPRow(STEMPGROUPRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPGROUPRow FindByemp_group_id(int emp_group_id) {
                return ((STEMPGROUPRow)(this.Rows.Find(new object[] {
                            emp_group_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPGROUPDataTable cln = ((STEMPGROUPDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPGROUPDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnemp_group_id = base.Columns["emp_group_id"];
                this.columnemp_group_name = base.Columns["emp_group_name"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnemp_group_id = new global::System.Data.DataColumn("emp_group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_group_id);
                this.columnemp_group_name = new global::System.Data.DataColumn("emp_group_name", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_group_name);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnemp_group_id}, true));
                this.columnemp_group_id.AutoIncrement = true;
                this.columnemp_group_id.AutoIncrementSeed = -1;
                this.columnemp_group_id.AutoIncrementStep = -1;
                this.columnemp_group_id.AllowDBNull = false;
                this.columnemp_group_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPGROUPRow NewSTEMPGROUPRow() {
                return ((STEMPGROUPRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPGROUPRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPGROUPRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPGROUPRowChanged != null)) {
                    this.STEMPGROUPRowChanged(this, new STEMPGROUPRowChangeEvent(((STEMPGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPGROUPRowChanging != null)) {
                    this.STEMPGROUPRowChanging(this, new STEMPGROUPRowChangeEvent(((STEMPGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPGROUPRowDeleted != null)) {
                    this.STEMPGROUPRowDeleted(this, new STEMPGROUPRowChangeEvent(((STEMPGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPGROUPRowDeleting != null)) {
                    this.STEMPGROUPRowDeleting(this, new STEMPGROUPRowChangeEvent(((STEMPGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPGROUPRow(STEMPGROUPRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPGROUPRow : global::System.Data.DataRow {

            private STEMPGROUPDataTable tableSTEMPGROUP;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPGROUPRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPGROUP = ((STEMPGROUPDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPGROUP.emp_group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_group_id\' in table \'STEMPGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPGROUP.emp_group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string emp_group_name {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPGROUP.emp_group_nameColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_group_name\' in table \'STEMPGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPGROUP.emp_group_nameColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isemp_group_nameNull() {
                return this.IsNull(this.tableSTEMPGROUP.emp_group_nameColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setemp_group_nameNull() {
                this[this.tableSTEMPGROUP.emp_group_nameColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPGROUPRowChangeEvent : global::System.EventArgs {

            private STEMPGROUPRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPGROUPRowChangeEvent(STEMPGROUPRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPGROUPRow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STEMPNOTEDataTable : global::System.Data.TypedTableBase<STEMPNOTERow> {

            private global::System.Data.DataColumn columnauthor_id;

            private global::System.Data.DataColumn columnbody;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnis_popup;

            private global::System.Data.DataColumn columnnote_id;

            private global::System.Data.DataColumn columnowner_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPNOTERowChangeEventHandler STEMPNOTERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPNOTERowChangeEventHandler STEMPNOTERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPNOTERowChangeEventHandler STEMPNOTERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEMPNOTERowChangeEventHandler STEMPNOTERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPNOTEDataTable() {
                this.TableName = "STEMPNOTE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPNOTEDataTable(global::System.Data.DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn author_idColumn {
                get {
                    return this.columnauthor_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn bodyColumn {
                get {
                    return this.columnbody;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn emp_idColumn {
                get {
                    return this.columnemp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn is_popupColumn {
                get {
                    return this.columnis_popup;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn note_idColumn {
                get {
                    return this.columnnote_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPNOTERow this[int index] {
                get {
                    return ((STEMPNOTERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEMPNOTERow(STEMPNOTERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPNOTERow FindBynote_id(int note_id) {
                return ((STEMPNOTERow)(this.Rows.Find(new object[] {
                            note_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEMPNOTEDataTable cln = ((STEMPNOTEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEMPNOTEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnauthor_id = base.Columns["author_id"];
                this.columnbody = base.Columns["body"];
                this.columncreated_on = base.Columns["created_on"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnis_popup = base.Columns["is_popup"];
                this.columnnote_id = base.Columns["note_id"];
                this.columnowner_id = base.Columns["owner_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnauthor_id = new global::System.Data.DataColumn("author_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnauthor_id);
                this.columnbody = new global::System.Data.DataColumn("body", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnbody);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnis_popup = new global::System.Data.DataColumn("is_popup", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnis_popup);
                this.columnnote_id = new global::System.Data.DataColumn("note_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote_id);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnnote_id}, true));
                this.columnnote_id.AutoIncrement = true;
                this.columnnote_id.AutoIncrementSeed = -1;
                this.columnnote_id.AutoIncrementStep = -1;
                this.columnnote_id.AllowDBNull = false;
                this.columnnote_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPNOTERow NewSTEMPNOTERow() {
                return ((STEMPNOTERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEMPNOTERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEMPNOTERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEMPNOTERowChanged != null)) {
                    this.STEMPNOTERowChanged(this, new STEMPNOTERowChangeEvent(((STEMPNOTERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEMPNOTERowChanging != null)) {
                    this.STEMPNOTERowChanging(this, new STEMPNOTERowChangeEvent(((STEMPNOTERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEMPNOTERowDeleted != null)) {
                    this.STEMPNOTERowDeleted(this, new STEMPNOTERowChangeEvent(((STEMPNOTERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEMPNOTERowDeleting != null)) {
                    this.STEMPNOTERowDeleting(this, new STEMPNOTERowChangeEvent(((STEMPNOTERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEMPNOTERow(STEMPNOTERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEMPNOTERow : global::System.Data.DataRow {

            private STEMPNOTEDataTable tableSTEMPNOTE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEMPNOTERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEMPNOTE = ((STEMPNOTEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int author_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPNOTE.author_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'author_id\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.author_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string body {
                get {
                    try {
                        return ((string)(this[this.tableSTEMPNOTE.bodyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'body\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.bodyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEMPNOTE.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPNOTE.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool is_popup {
                get {
                    try {
                        return ((bool)(this[this.tableSTEMPNOTE.is_popupColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'is_popup\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.is_popupColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int note_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPNOTE.note_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note_id\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.note_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEMPNOTE.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEMPNOTE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEMPNOTE.owner_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEMPNOTERowChangeEvent : global::System.EventArgs {

            private STEMPNOTERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPNOTERowChangeEvent(STEMPNOTERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEMPNOTERow Row {
                get {
                    return this.eventRow;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataRowAction Action {
                get {
                    return this.eventAction;
                }
            }
        }

    }
}
