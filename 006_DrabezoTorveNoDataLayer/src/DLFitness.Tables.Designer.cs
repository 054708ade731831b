namespace Drabezo.TorveNo.DataLayer {

    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlRootAttribute("DLFitness")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DLFitness : global::System.Data.DataSet {

        private STSCHEMEEXERCISEDataTable tableSTSCHEMEEXERCISE;

        private STMEMBERSCHEMEEXERCISEDataTable tableSTMEMBERSCHEMEEXERCISE;

        private STEXERCISEDataTable tableSTEXERCISE;

        private STEXERCISEGROUPDataTable tableSTEXERCISEGROUP;

        private STEXERCISEMATERIALDataTable tableSTEXERCISEMATERIAL;

        private STEXERCISEMUSCLEDataTable tableSTEXERCISEMUSCLE;

        private STEXERCISEPICTUREDataTable tableSTEXERCISEPICTURE;

        private STMATERIALDataTable tableSTMATERIAL;

        private STMEMBERSCHEMEDAYDataTable tableSTMEMBERSCHEMEDAY;

        private STMEMBERSCHEMEDataTable tableSTMEMBERSCHEME;

        private STMUSCLEDataTable tableSTMUSCLE;

        private STSCHEMEDAYDataTable tableSTSCHEMEDAY;

        private STSCHEMEDataTable tableSTSCHEME;

        private STSCHEMEGROUPDataTable tableSTSCHEMEGROUP;

        private STWORKOUTSESSIONDataTable tableSTWORKOUTSESSION;

        private STWORKOUTSESSIONSETDataTable tableSTWORKOUTSESSIONSET;

        private STGROUPDataTable tableSTGROUP;

        private STMEMBERRECORDDataTable tableSTMEMBERRECORD;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public DLFitness() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STSCHEMEEXERCISEDataTable STSCHEMEEXERCISE {
            get {
                return this.tableSTSCHEMEEXERCISE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMEMBERSCHEMEEXERCISEDataTable STMEMBERSCHEMEEXERCISE {
            get {
                return this.tableSTMEMBERSCHEMEEXERCISE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEXERCISEDataTable STEXERCISE {
            get {
                return this.tableSTEXERCISE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEXERCISEGROUPDataTable STEXERCISEGROUP {
            get {
                return this.tableSTEXERCISEGROUP;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEXERCISEMATERIALDataTable STEXERCISEMATERIAL {
            get {
                return this.tableSTEXERCISEMATERIAL;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEXERCISEMUSCLEDataTable STEXERCISEMUSCLE {
            get {
                return this.tableSTEXERCISEMUSCLE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEXERCISEPICTUREDataTable STEXERCISEPICTURE {
            get {
                return this.tableSTEXERCISEPICTURE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMATERIALDataTable STMATERIAL {
            get {
                return this.tableSTMATERIAL;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMEMBERSCHEMEDAYDataTable STMEMBERSCHEMEDAY {
            get {
                return this.tableSTMEMBERSCHEMEDAY;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMEMBERSCHEMEDataTable STMEMBERSCHEME {
            get {
                return this.tableSTMEMBERSCHEME;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMUSCLEDataTable STMUSCLE {
            get {
                return this.tableSTMUSCLE;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STSCHEMEDAYDataTable STSCHEMEDAY {
            get {
                return this.tableSTSCHEMEDAY;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STSCHEMEDataTable STSCHEME {
            get {
                return this.tableSTSCHEME;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STSCHEMEGROUPDataTable STSCHEMEGROUP {
            get {
                return this.tableSTSCHEMEGROUP;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWORKOUTSESSIONDataTable STWORKOUTSESSION {
            get {
                return this.tableSTWORKOUTSESSION;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWORKOUTSESSIONSETDataTable STWORKOUTSESSIONSET {
            get {
                return this.tableSTWORKOUTSESSIONSET;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STGROUPDataTable STGROUP {
            get {
                return this.tableSTGROUP;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMEMBERRECORDDataTable STMEMBERRECORD {
            get {
                return this.tableSTMEMBERRECORD;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public override global::System.Data.DataSet Clone() {
            DLFitness cln = ((DLFitness)(base.Clone()));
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
            this.tableSTSCHEMEEXERCISE = ((STSCHEMEEXERCISEDataTable)(base.Tables["STSCHEMEEXERCISE"]));
            if ((initTable == true)) {
                if ((this.tableSTSCHEMEEXERCISE != null)) {
                    this.tableSTSCHEMEEXERCISE.InitVars();
                }
            }
            this.tableSTMEMBERSCHEMEEXERCISE = ((STMEMBERSCHEMEEXERCISEDataTable)(base.Tables["STMEMBERSCHEMEEXERCISE"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSCHEMEEXERCISE != null)) {
                    this.tableSTMEMBERSCHEMEEXERCISE.InitVars();
                }
            }
            this.tableSTEXERCISE = ((STEXERCISEDataTable)(base.Tables["STEXERCISE"]));
            if ((initTable == true)) {
                if ((this.tableSTEXERCISE != null)) {
                    this.tableSTEXERCISE.InitVars();
                }
            }
            this.tableSTEXERCISEGROUP = ((STEXERCISEGROUPDataTable)(base.Tables["STEXERCISEGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTEXERCISEGROUP != null)) {
                    this.tableSTEXERCISEGROUP.InitVars();
                }
            }
            this.tableSTEXERCISEMATERIAL = ((STEXERCISEMATERIALDataTable)(base.Tables["STEXERCISEMATERIAL"]));
            if ((initTable == true)) {
                if ((this.tableSTEXERCISEMATERIAL != null)) {
                    this.tableSTEXERCISEMATERIAL.InitVars();
                }
            }
            this.tableSTEXERCISEMUSCLE = ((STEXERCISEMUSCLEDataTable)(base.Tables["STEXERCISEMUSCLE"]));
            if ((initTable == true)) {
                if ((this.tableSTEXERCISEMUSCLE != null)) {
                    this.tableSTEXERCISEMUSCLE.InitVars();
                }
            }
            this.tableSTEXERCISEPICTURE = ((STEXERCISEPICTUREDataTable)(base.Tables["STEXERCISEPICTURE"]));
            if ((initTable == true)) {
                if ((this.tableSTEXERCISEPICTURE != null)) {
                    this.tableSTEXERCISEPICTURE.InitVars();
                }
            }
            this.tableSTMATERIAL = ((STMATERIALDataTable)(base.Tables["STMATERIAL"]));
            if ((initTable == true)) {
                if ((this.tableSTMATERIAL != null)) {
                    this.tableSTMATERIAL.InitVars();
                }
            }
            this.tableSTMEMBERSCHEMEDAY = ((STMEMBERSCHEMEDAYDataTable)(base.Tables["STMEMBERSCHEMEDAY"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSCHEMEDAY != null)) {
                    this.tableSTMEMBERSCHEMEDAY.InitVars();
                }
            }
            this.tableSTMEMBERSCHEME = ((STMEMBERSCHEMEDataTable)(base.Tables["STMEMBERSCHEME"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSCHEME != null)) {
                    this.tableSTMEMBERSCHEME.InitVars();
                }
            }
            this.tableSTMUSCLE = ((STMUSCLEDataTable)(base.Tables["STMUSCLE"]));
            if ((initTable == true)) {
                if ((this.tableSTMUSCLE != null)) {
                    this.tableSTMUSCLE.InitVars();
                }
            }
            this.tableSTSCHEMEDAY = ((STSCHEMEDAYDataTable)(base.Tables["STSCHEMEDAY"]));
            if ((initTable == true)) {
                if ((this.tableSTSCHEMEDAY != null)) {
                    this.tableSTSCHEMEDAY.InitVars();
                }
            }
            this.tableSTSCHEME = ((STSCHEMEDataTable)(base.Tables["STSCHEME"]));
            if ((initTable == true)) {
                if ((this.tableSTSCHEME != null)) {
                    this.tableSTSCHEME.InitVars();
                }
            }
            this.tableSTSCHEMEGROUP = ((STSCHEMEGROUPDataTable)(base.Tables["STSCHEMEGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTSCHEMEGROUP != null)) {
                    this.tableSTSCHEMEGROUP.InitVars();
                }
            }
            this.tableSTWORKOUTSESSION = ((STWORKOUTSESSIONDataTable)(base.Tables["STWORKOUTSESSION"]));
            if ((initTable == true)) {
                if ((this.tableSTWORKOUTSESSION != null)) {
                    this.tableSTWORKOUTSESSION.InitVars();
                }
            }
            this.tableSTWORKOUTSESSIONSET = ((STWORKOUTSESSIONSETDataTable)(base.Tables["STWORKOUTSESSIONSET"]));
            if ((initTable == true)) {
                if ((this.tableSTWORKOUTSESSIONSET != null)) {
                    this.tableSTWORKOUTSESSIONSET.InitVars();
                }
            }
            this.tableSTGROUP = ((STGROUPDataTable)(base.Tables["STGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTGROUP != null)) {
                    this.tableSTGROUP.InitVars();
                }
            }
            this.tableSTMEMBERRECORD = ((STMEMBERRECORDDataTable)(base.Tables["STMEMBERRECORD"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERRECORD != null)) {
                    this.tableSTMEMBERRECORD.InitVars();
                }
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitClass() {
            this.DataSetName = "DLFitness";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DLFitness.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableSTSCHEMEEXERCISE = new STSCHEMEEXERCISEDataTable();
            base.Tables.Add(this.tableSTSCHEMEEXERCISE);
            this.tableSTMEMBERSCHEMEEXERCISE = new STMEMBERSCHEMEEXERCISEDataTable();
            base.Tables.Add(this.tableSTMEMBERSCHEMEEXERCISE);
            this.tableSTEXERCISE = new STEXERCISEDataTable();
            base.Tables.Add(this.tableSTEXERCISE);
            this.tableSTEXERCISEGROUP = new STEXERCISEGROUPDataTable();
            base.Tables.Add(this.tableSTEXERCISEGROUP);
            this.tableSTEXERCISEMATERIAL = new STEXERCISEMATERIALDataTable();
            base.Tables.Add(this.tableSTEXERCISEMATERIAL);
            this.tableSTEXERCISEMUSCLE = new STEXERCISEMUSCLEDataTable();
            base.Tables.Add(this.tableSTEXERCISEMUSCLE);
            this.tableSTEXERCISEPICTURE = new STEXERCISEPICTUREDataTable();
            base.Tables.Add(this.tableSTEXERCISEPICTURE);
            this.tableSTMATERIAL = new STMATERIALDataTable();
            base.Tables.Add(this.tableSTMATERIAL);
            this.tableSTMEMBERSCHEMEDAY = new STMEMBERSCHEMEDAYDataTable();
            base.Tables.Add(this.tableSTMEMBERSCHEMEDAY);
            this.tableSTMEMBERSCHEME = new STMEMBERSCHEMEDataTable();
            base.Tables.Add(this.tableSTMEMBERSCHEME);
            this.tableSTMUSCLE = new STMUSCLEDataTable();
            base.Tables.Add(this.tableSTMUSCLE);
            this.tableSTSCHEMEDAY = new STSCHEMEDAYDataTable();
            base.Tables.Add(this.tableSTSCHEMEDAY);
            this.tableSTSCHEME = new STSCHEMEDataTable();
            base.Tables.Add(this.tableSTSCHEME);
            this.tableSTSCHEMEGROUP = new STSCHEMEGROUPDataTable();
            base.Tables.Add(this.tableSTSCHEMEGROUP);
            this.tableSTWORKOUTSESSION = new STWORKOUTSESSIONDataTable();
            base.Tables.Add(this.tableSTWORKOUTSESSION);
            this.tableSTWORKOUTSESSIONSET = new STWORKOUTSESSIONSETDataTable();
            base.Tables.Add(this.tableSTWORKOUTSESSIONSET);
            this.tableSTGROUP = new STGROUPDataTable();
            base.Tables.Add(this.tableSTGROUP);
            this.tableSTMEMBERRECORD = new STMEMBERRECORDDataTable();
            base.Tables.Add(this.tableSTMEMBERRECORD);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STSCHEMEEXERCISERowChangeEventHandler(object sender, STSCHEMEEXERCISERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STMEMBERSCHEMEEXERCISERowChangeEventHandler(object sender, STMEMBERSCHEMEEXERCISERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEXERCISERowChangeEventHandler(object sender, STEXERCISERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEXERCISEGROUPRowChangeEventHandler(object sender, STEXERCISEGROUPRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEXERCISEMATERIALRowChangeEventHandler(object sender, STEXERCISEMATERIALRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEXERCISEMUSCLERowChangeEventHandler(object sender, STEXERCISEMUSCLERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STEXERCISEPICTURERowChangeEventHandler(object sender, STEXERCISEPICTURERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STMATERIALRowChangeEventHandler(object sender, STMATERIALRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STMEMBERSCHEMEDAYRowChangeEventHandler(object sender, STMEMBERSCHEMEDAYRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STMEMBERSCHEMERowChangeEventHandler(object sender, STMEMBERSCHEMERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STMUSCLERowChangeEventHandler(object sender, STMUSCLERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STSCHEMEDAYRowChangeEventHandler(object sender, STSCHEMEDAYRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STSCHEMERowChangeEventHandler(object sender, STSCHEMERowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STSCHEMEGROUPRowChangeEventHandler(object sender, STSCHEMEGROUPRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STWORKOUTSESSIONRowChangeEventHandler(object sender, STWORKOUTSESSIONRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STWORKOUTSESSIONSETRowChangeEventHandler(object sender, STWORKOUTSESSIONSETRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STGROUPRowChangeEventHandler(object sender, STGROUPRowChangeEvent e);

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public delegate void STMEMBERRECORDRowChangeEventHandler(object sender, STMEMBERRECORDRowChangeEvent e);

        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.Serializable()]
        public partial class STSCHEMEEXERCISEDataTable : global::System.Data.TypedTableBase<STSCHEMEEXERCISERow> {

            private global::System.Data.DataColumn columnscheme_id;

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnsets;

            private global::System.Data.DataColumn columnnumber;

            private global::System.Data.DataColumn columntime_rest;

            private global::System.Data.DataColumn columnweight;

            private global::System.Data.DataColumn columnsequence_no;

            private global::System.Data.DataColumn columnduration;

            private global::System.Data.DataColumn columnlevel;

            private global::System.Data.DataColumn columncardio_zone;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnprogram_sequence_no;

            private global::System.Data.DataColumn columnsets_2;

            private global::System.Data.DataColumn columnnumber_2;

            private global::System.Data.DataColumn columnweight_2;

            private global::System.Data.DataColumn columnsets_3;

            private global::System.Data.DataColumn columnnumber_3;

            private global::System.Data.DataColumn columnweight_3;

            private global::System.Data.DataColumn columnsets_4;

            private global::System.Data.DataColumn columnnumber_4;

            private global::System.Data.DataColumn columnweight_4;

            private global::System.Data.DataColumn columnsets_5;

            private global::System.Data.DataColumn columnnumber_5;

            private global::System.Data.DataColumn columnweight_5;

            private global::System.Data.DataColumn columnsets_6;

            private global::System.Data.DataColumn columnnumber_6;

            private global::System.Data.DataColumn columnweight_6;

            private global::System.Data.DataColumn columnsets_7;

            private global::System.Data.DataColumn columnnumber_7;

            private global::System.Data.DataColumn columnweight_7;

            private global::System.Data.DataColumn columnsets_8;

            private global::System.Data.DataColumn columnnumber_8;

            private global::System.Data.DataColumn columnweight_8;

            private global::System.Data.DataColumn columnsuperset;

            private global::System.Data.DataColumn columntype;

            private global::System.Data.DataColumn columntype_2;

            private global::System.Data.DataColumn columntype_3;

            private global::System.Data.DataColumn columntype_4;

            private global::System.Data.DataColumn columntype_5;

            private global::System.Data.DataColumn columntype_6;

            private global::System.Data.DataColumn columntype_7;

            private global::System.Data.DataColumn columntype_8;

            private global::System.Data.DataColumn columntime_rest_2;

            private global::System.Data.DataColumn columntime_rest_3;

            private global::System.Data.DataColumn columntime_rest_4;

            private global::System.Data.DataColumn columntime_rest_5;

            private global::System.Data.DataColumn columntime_rest_6;

            private global::System.Data.DataColumn columntime_rest_7;

            private global::System.Data.DataColumn columntime_rest_8;

            private global::System.Data.DataColumn columnsuperset_rounds;

            private global::System.Data.DataColumn columnsuperset_rest;

            private global::System.Data.DataColumn columnrep_unit;

            private global::System.Data.DataColumn columnweight_unit;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEEXERCISERowChangeEventHandler STSCHEMEEXERCISERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEEXERCISERowChangeEventHandler STSCHEMEEXERCISERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEEXERCISERowChangeEventHandler STSCHEMEEXERCISERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEEXERCISERowChangeEventHandler STSCHEMEEXERCISERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEEXERCISEDataTable() {
                this.TableName = "STSCHEMEEXERCISE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEEXERCISEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn scheme_idColumn {
                get {
                    return this.columnscheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn setsColumn {
                get {
                    return this.columnsets;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn numberColumn {
                get {
                    return this.columnnumber;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_restColumn {
                get {
                    return this.columntime_rest;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weightColumn {
                get {
                    return this.columnweight;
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
            public global::System.Data.DataColumn durationColumn {
                get {
                    return this.columnduration;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn levelColumn {
                get {
                    return this.columnlevel;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn cardio_zoneColumn {
                get {
                    return this.columncardio_zone;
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
            public global::System.Data.DataColumn program_sequence_noColumn {
                get {
                    return this.columnprogram_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_2Column {
                get {
                    return this.columnsets_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_2Column {
                get {
                    return this.columnnumber_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_2Column {
                get {
                    return this.columnweight_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_3Column {
                get {
                    return this.columnsets_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_3Column {
                get {
                    return this.columnnumber_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_3Column {
                get {
                    return this.columnweight_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_4Column {
                get {
                    return this.columnsets_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_4Column {
                get {
                    return this.columnnumber_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_4Column {
                get {
                    return this.columnweight_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_5Column {
                get {
                    return this.columnsets_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_5Column {
                get {
                    return this.columnnumber_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_5Column {
                get {
                    return this.columnweight_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_6Column {
                get {
                    return this.columnsets_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_6Column {
                get {
                    return this.columnnumber_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_6Column {
                get {
                    return this.columnweight_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_7Column {
                get {
                    return this.columnsets_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_7Column {
                get {
                    return this.columnnumber_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_7Column {
                get {
                    return this.columnweight_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_8Column {
                get {
                    return this.columnsets_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_8Column {
                get {
                    return this.columnnumber_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_8Column {
                get {
                    return this.columnweight_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn supersetColumn {
                get {
                    return this.columnsuperset;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn typeColumn {
                get {
                    return this.columntype;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_2Column {
                get {
                    return this.columntype_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_3Column {
                get {
                    return this.columntype_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_4Column {
                get {
                    return this.columntype_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_5Column {
                get {
                    return this.columntype_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_6Column {
                get {
                    return this.columntype_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_7Column {
                get {
                    return this.columntype_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_8Column {
                get {
                    return this.columntype_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_2Column {
                get {
                    return this.columntime_rest_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_3Column {
                get {
                    return this.columntime_rest_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_4Column {
                get {
                    return this.columntime_rest_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_5Column {
                get {
                    return this.columntime_rest_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_6Column {
                get {
                    return this.columntime_rest_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_7Column {
                get {
                    return this.columntime_rest_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_8Column {
                get {
                    return this.columntime_rest_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn superset_roundsColumn {
                get {
                    return this.columnsuperset_rounds;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn superset_restColumn {
                get {
                    return this.columnsuperset_rest;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn rep_unitColumn {
                get {
                    return this.columnrep_unit;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_unitColumn {
                get {
                    return this.columnweight_unit;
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
            public STSCHEMEEXERCISERow this[int index] {
                get {
                    return ((STSCHEMEEXERCISERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTSCHEMEEXERCISERow(STSCHEMEEXERCISERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEEXERCISERow FindByscheme_idsequence_noprogram_sequence_no(int scheme_id, int sequence_no, int program_sequence_no) {
                return ((STSCHEMEEXERCISERow)(this.Rows.Find(new object[] {
                            scheme_id, sequence_no, program_sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEEXERCISERow FindBysequence_no(int sequence_no) {
                return ((STSCHEMEEXERCISERow)(this.Rows.Find(new object[] {
                            sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STSCHEMEEXERCISEDataTable cln = ((STSCHEMEEXERCISEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STSCHEMEEXERCISEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnscheme_id = base.Columns["scheme_id"];
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnsets = base.Columns["sets"];
                this.columnnumber = base.Columns["number"];
                this.columntime_rest = base.Columns["time_rest"];
                this.columnweight = base.Columns["weight"];
                this.columnsequence_no = base.Columns["sequence_no"];
                this.columnduration = base.Columns["duration"];
                this.columnlevel = base.Columns["level"];
                this.columncardio_zone = base.Columns["cardio_zone"];
                this.columnnote = base.Columns["note"];
                this.columnprogram_sequence_no = base.Columns["program_sequence_no"];
                this.columnsets_2 = base.Columns["sets_2"];
                this.columnnumber_2 = base.Columns["number_2"];
                this.columnweight_2 = base.Columns["weight_2"];
                this.columnsets_3 = base.Columns["sets_3"];
                this.columnnumber_3 = base.Columns["number_3"];
                this.columnweight_3 = base.Columns["weight_3"];
                this.columnsets_4 = base.Columns["sets_4"];
                this.columnnumber_4 = base.Columns["number_4"];
                this.columnweight_4 = base.Columns["weight_4"];
                this.columnsets_5 = base.Columns["sets_5"];
                this.columnnumber_5 = base.Columns["number_5"];
                this.columnweight_5 = base.Columns["weight_5"];
                this.columnsets_6 = base.Columns["sets_6"];
                this.columnnumber_6 = base.Columns["number_6"];
                this.columnweight_6 = base.Columns["weight_6"];
                this.columnsets_7 = base.Columns["sets_7"];
                this.columnnumber_7 = base.Columns["number_7"];
                this.columnweight_7 = base.Columns["weight_7"];
                this.columnsets_8 = base.Columns["sets_8"];
                this.columnnumber_8 = base.Columns["number_8"];
                this.columnweight_8 = base.Columns["weight_8"];
                this.columnsuperset = base.Columns["superset"];
                this.columntype = base.Columns["type"];
                this.columntype_2 = base.Columns["type_2"];
                this.columntype_3 = base.Columns["type_3"];
                this.columntype_4 = base.Columns["type_4"];
                this.columntype_5 = base.Columns["type_5"];
                this.columntype_6 = base.Columns["type_6"];
                this.columntype_7 = base.Columns["type_7"];
                this.columntype_8 = base.Columns["type_8"];
                this.columntime_rest_2 = base.Columns["time_rest_2"];
                this.columntime_rest_3 = base.Columns["time_rest_3"];
                this.columntime_rest_4 = base.Columns["time_rest_4"];
                this.columntime_rest_5 = base.Columns["time_rest_5"];
                this.columntime_rest_6 = base.Columns["time_rest_6"];
                this.columntime_rest_7 = base.Columns["time_rest_7"];
                this.columntime_rest_8 = base.Columns["time_rest_8"];
                this.columnsuperset_rounds = base.Columns["superset_rounds"];
                this.columnsuperset_rest = base.Columns["superset_rest"];
                this.columnrep_unit = base.Columns["rep_unit"];
                this.columnweight_unit = base.Columns["weight_unit"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnscheme_id = new global::System.Data.DataColumn("scheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnscheme_id);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnsets = new global::System.Data.DataColumn("sets", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets);
                this.columnnumber = new global::System.Data.DataColumn("number", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber);
                this.columntime_rest = new global::System.Data.DataColumn("time_rest", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest);
                this.columnweight = new global::System.Data.DataColumn("weight", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight);
                this.columnsequence_no = new global::System.Data.DataColumn("sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsequence_no);
                this.columnduration = new global::System.Data.DataColumn("duration", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration);
                this.columnlevel = new global::System.Data.DataColumn("level", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlevel);
                this.columncardio_zone = new global::System.Data.DataColumn("cardio_zone", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncardio_zone);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnprogram_sequence_no = new global::System.Data.DataColumn("program_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogram_sequence_no);
                this.columnsets_2 = new global::System.Data.DataColumn("sets_2", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_2);
                this.columnnumber_2 = new global::System.Data.DataColumn("number_2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_2);
                this.columnweight_2 = new global::System.Data.DataColumn("weight_2", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_2);
                this.columnsets_3 = new global::System.Data.DataColumn("sets_3", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_3);
                this.columnnumber_3 = new global::System.Data.DataColumn("number_3", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_3);
                this.columnweight_3 = new global::System.Data.DataColumn("weight_3", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_3);
                this.columnsets_4 = new global::System.Data.DataColumn("sets_4", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_4);
                this.columnnumber_4 = new global::System.Data.DataColumn("number_4", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_4);
                this.columnweight_4 = new global::System.Data.DataColumn("weight_4", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_4);
                this.columnsets_5 = new global::System.Data.DataColumn("sets_5", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_5);
                this.columnnumber_5 = new global::System.Data.DataColumn("number_5", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_5);
                this.columnweight_5 = new global::System.Data.DataColumn("weight_5", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_5);
                this.columnsets_6 = new global::System.Data.DataColumn("sets_6", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_6);
                this.columnnumber_6 = new global::System.Data.DataColumn("number_6", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_6);
                this.columnweight_6 = new global::System.Data.DataColumn("weight_6", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_6);
                this.columnsets_7 = new global::System.Data.DataColumn("sets_7", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_7);
                this.columnnumber_7 = new global::System.Data.DataColumn("number_7", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_7);
                this.columnweight_7 = new global::System.Data.DataColumn("weight_7", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_7);
                this.columnsets_8 = new global::System.Data.DataColumn("sets_8", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_8);
                this.columnnumber_8 = new global::System.Data.DataColumn("number_8", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_8);
                this.columnweight_8 = new global::System.Data.DataColumn("weight_8", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_8);
                this.columnsuperset = new global::System.Data.DataColumn("superset", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset);
                this.columntype = new global::System.Data.DataColumn("type", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                this.columntype_2 = new global::System.Data.DataColumn("type_2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_2);
                this.columntype_3 = new global::System.Data.DataColumn("type_3", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_3);
                this.columntype_4 = new global::System.Data.DataColumn("type_4", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_4);
                this.columntype_5 = new global::System.Data.DataColumn("type_5", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_5);
                this.columntype_6 = new global::System.Data.DataColumn("type_6", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_6);
                this.columntype_7 = new global::System.Data.DataColumn("type_7", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_7);
                this.columntype_8 = new global::System.Data.DataColumn("type_8", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_8);
                this.columntime_rest_2 = new global::System.Data.DataColumn("time_rest_2", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_2);
                this.columntime_rest_3 = new global::System.Data.DataColumn("time_rest_3", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_3);
                this.columntime_rest_4 = new global::System.Data.DataColumn("time_rest_4", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_4);
                this.columntime_rest_5 = new global::System.Data.DataColumn("time_rest_5", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_5);
                this.columntime_rest_6 = new global::System.Data.DataColumn("time_rest_6", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_6);
                this.columntime_rest_7 = new global::System.Data.DataColumn("time_rest_7", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_7);
                this.columntime_rest_8 = new global::System.Data.DataColumn("time_rest_8", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_8);
                this.columnsuperset_rounds = new global::System.Data.DataColumn("superset_rounds", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset_rounds);
                this.columnsuperset_rest = new global::System.Data.DataColumn("superset_rest", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset_rest);
                this.columnrep_unit = new global::System.Data.DataColumn("rep_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrep_unit);
                this.columnweight_unit = new global::System.Data.DataColumn("weight_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_unit);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnscheme_id,
                            this.columnsequence_no,
                            this.columnprogram_sequence_no}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEEXERCISERow NewSTSCHEMEEXERCISERow() {
                return ((STSCHEMEEXERCISERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STSCHEMEEXERCISERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STSCHEMEEXERCISERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STSCHEMEEXERCISERowChanged != null)) {
                    this.STSCHEMEEXERCISERowChanged(this, new STSCHEMEEXERCISERowChangeEvent(((STSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STSCHEMEEXERCISERowChanging != null)) {
                    this.STSCHEMEEXERCISERowChanging(this, new STSCHEMEEXERCISERowChangeEvent(((STSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STSCHEMEEXERCISERowDeleted != null)) {
                    this.STSCHEMEEXERCISERowDeleted(this, new STSCHEMEEXERCISERowChangeEvent(((STSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STSCHEMEEXERCISERowDeleting != null)) {
                    this.STSCHEMEEXERCISERowDeleting(this, new STSCHEMEEXERCISERowChangeEvent(((STSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTSCHEMEEXERCISERow(STSCHEMEEXERCISERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSCHEMEEXERCISERow : global::System.Data.DataRow {

            private STSCHEMEEXERCISEDataTable tableSTSCHEMEEXERCISE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEEXERCISERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSCHEMEEXERCISE = ((STSCHEMEEXERCISEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int scheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.scheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'scheme_id\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.scheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.setsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.setsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.numberColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.numberColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_restColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_restColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weightColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weightColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sequence_no\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan duration {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.durationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'duration\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.durationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int level {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'level\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string cardio_zone {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.cardio_zoneColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'cardio_zone\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.cardio_zoneColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int program_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.program_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'program_sequence_no\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.program_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_2 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_2\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_2 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_2\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_2 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_2\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_3 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_3\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_3 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_3\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_3 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_3\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_4 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_4\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_4 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_4\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_4 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_4\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_5 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_5\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_5 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_5\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_5 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_5\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_6 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_6\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_6 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_6\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_6 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_6\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_7 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_7\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_7 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_7\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_7 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_7\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_8 {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.sets_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_8\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.sets_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_8 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.number_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_8\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.number_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_8 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTSCHEMEEXERCISE.weight_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_8\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int superset {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.supersetColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.supersetColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_2 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_2\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_3 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_3\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_4 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_4\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_5 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_5\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_6 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_6\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_7 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_7\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_8 {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.type_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_8\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.type_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_2 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_2\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_3 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_3\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_4 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_4\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_5 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_5\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_6 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_6\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_7 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_7\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_8 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.time_rest_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_8\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.time_rest_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int superset_rounds {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEEXERCISE.superset_roundsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset_rounds\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.superset_roundsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan superset_rest {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTSCHEMEEXERCISE.superset_restColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset_rest\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.superset_restColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string rep_unit {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.rep_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'rep_unit\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.rep_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string weight_unit {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEEXERCISE.weight_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_unit\' in table \'STSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEEXERCISE.weight_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IssetsNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.setsColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetsetsNull() {
                this[this.tableSTSCHEMEEXERCISE.setsColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnumberNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.numberColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnumberNull() {
                this[this.tableSTSCHEMEEXERCISE.numberColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_restNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_restColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_restNull() {
                this[this.tableSTSCHEMEEXERCISE.time_restColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsweightNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weightColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetweightNull() {
                this[this.tableSTSCHEMEEXERCISE.weightColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsdurationNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.durationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetdurationNull() {
                this[this.tableSTSCHEMEEXERCISE.durationColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IslevelNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.levelColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetlevelNull() {
                this[this.tableSTSCHEMEEXERCISE.levelColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscardio_zoneNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.cardio_zoneColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcardio_zoneNull() {
                this[this.tableSTSCHEMEEXERCISE.cardio_zoneColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTSCHEMEEXERCISE.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_2Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_2Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_2Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_2Null() {
                this[this.tableSTSCHEMEEXERCISE.number_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_2Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_2Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_3Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_3Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_3Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_3Null() {
                this[this.tableSTSCHEMEEXERCISE.number_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_3Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_3Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_4Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_4Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_4Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_4Null() {
                this[this.tableSTSCHEMEEXERCISE.number_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_4Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_4Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_5Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_5Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_5Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_5Null() {
                this[this.tableSTSCHEMEEXERCISE.number_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_5Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_5Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_6Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_6Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_6Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_6Null() {
                this[this.tableSTSCHEMEEXERCISE.number_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_6Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_6Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_7Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_7Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_7Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_7Null() {
                this[this.tableSTSCHEMEEXERCISE.number_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_7Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_7Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_8Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.sets_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_8Null() {
                this[this.tableSTSCHEMEEXERCISE.sets_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_8Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.number_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_8Null() {
                this[this.tableSTSCHEMEEXERCISE.number_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_8Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_8Null() {
                this[this.tableSTSCHEMEEXERCISE.weight_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IssupersetNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.supersetColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetsupersetNull() {
                this[this.tableSTSCHEMEEXERCISE.supersetColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IstypeNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.typeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SettypeNull() {
                this[this.tableSTSCHEMEEXERCISE.typeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_2Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_2Null() {
                this[this.tableSTSCHEMEEXERCISE.type_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_3Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_3Null() {
                this[this.tableSTSCHEMEEXERCISE.type_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_4Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_4Null() {
                this[this.tableSTSCHEMEEXERCISE.type_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_5Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_5Null() {
                this[this.tableSTSCHEMEEXERCISE.type_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_6Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_6Null() {
                this[this.tableSTSCHEMEEXERCISE.type_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_7Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_7Null() {
                this[this.tableSTSCHEMEEXERCISE.type_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_8Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.type_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_8Null() {
                this[this.tableSTSCHEMEEXERCISE.type_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_2Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_2Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_3Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_3Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_4Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_4Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_5Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_5Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_6Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_6Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_7Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_7Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_8Null() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.time_rest_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_8Null() {
                this[this.tableSTSCHEMEEXERCISE.time_rest_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issuperset_roundsNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.superset_roundsColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsuperset_roundsNull() {
                this[this.tableSTSCHEMEEXERCISE.superset_roundsColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issuperset_restNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.superset_restColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsuperset_restNull() {
                this[this.tableSTSCHEMEEXERCISE.superset_restColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isrep_unitNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.rep_unitColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setrep_unitNull() {
                this[this.tableSTSCHEMEEXERCISE.rep_unitColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_unitNull() {
                return this.IsNull(this.tableSTSCHEMEEXERCISE.weight_unitColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_unitNull() {
                this[this.tableSTSCHEMEEXERCISE.weight_unitColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STSCHEMEEXERCISERowChangeEvent : global::System.EventArgs {

            private STSCHEMEEXERCISERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEEXERCISERowChangeEvent(STSCHEMEEXERCISERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEEXERCISERow Row {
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
        public partial class STMEMBERSCHEMEEXERCISEDataTable : global::System.Data.TypedTableBase<STMEMBERSCHEMEEXERCISERow> {

            private global::System.Data.DataColumn columnmemberscheme_id;

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnexercise_sequence_no;

            private global::System.Data.DataColumn columnprogram_sequence_no;

            private global::System.Data.DataColumn columnsets;

            private global::System.Data.DataColumn columnnumber;

            private global::System.Data.DataColumn columntime_rest;

            private global::System.Data.DataColumn columnduration;

            private global::System.Data.DataColumn columnlevel;

            private global::System.Data.DataColumn columncardio_zone;

            private global::System.Data.DataColumn columnweight;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnsets_2;

            private global::System.Data.DataColumn columnnumber_2;

            private global::System.Data.DataColumn columnweight_2;

            private global::System.Data.DataColumn columnsets_3;

            private global::System.Data.DataColumn columnnumber_3;

            private global::System.Data.DataColumn columnweight_3;

            private global::System.Data.DataColumn columnsets_4;

            private global::System.Data.DataColumn columnnumber_4;

            private global::System.Data.DataColumn columnweight_4;

            private global::System.Data.DataColumn columnsets_5;

            private global::System.Data.DataColumn columnnumber_5;

            private global::System.Data.DataColumn columnweight_5;

            private global::System.Data.DataColumn columnsets_6;

            private global::System.Data.DataColumn columnnumber_6;

            private global::System.Data.DataColumn columnweight_6;

            private global::System.Data.DataColumn columnsets_7;

            private global::System.Data.DataColumn columnnumber_7;

            private global::System.Data.DataColumn columnweight_7;

            private global::System.Data.DataColumn columnsets_8;

            private global::System.Data.DataColumn columnnumber_8;

            private global::System.Data.DataColumn columnweight_8;

            private global::System.Data.DataColumn columnsuperset;

            private global::System.Data.DataColumn columntype;

            private global::System.Data.DataColumn columntype_2;

            private global::System.Data.DataColumn columntype_3;

            private global::System.Data.DataColumn columntype_4;

            private global::System.Data.DataColumn columntype_5;

            private global::System.Data.DataColumn columntype_6;

            private global::System.Data.DataColumn columntype_7;

            private global::System.Data.DataColumn columntype_8;

            private global::System.Data.DataColumn columntime_rest_2;

            private global::System.Data.DataColumn columntime_rest_3;

            private global::System.Data.DataColumn columntime_rest_4;

            private global::System.Data.DataColumn columntime_rest_5;

            private global::System.Data.DataColumn columntime_rest_6;

            private global::System.Data.DataColumn columntime_rest_7;

            private global::System.Data.DataColumn columntime_rest_8;

            private global::System.Data.DataColumn columnsuperset_rounds;

            private global::System.Data.DataColumn columnsuperset_rest;

            private global::System.Data.DataColumn columnrep_unit;

            private global::System.Data.DataColumn columnweight_unit;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEEXERCISERowChangeEventHandler STMEMBERSCHEMEEXERCISERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEEXERCISERowChangeEventHandler STMEMBERSCHEMEEXERCISERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEEXERCISERowChangeEventHandler STMEMBERSCHEMEEXERCISERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEEXERCISERowChangeEventHandler STMEMBERSCHEMEEXERCISERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEEXERCISEDataTable() {
                this.TableName = "STMEMBERSCHEMEEXERCISE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERSCHEMEEXERCISEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn memberscheme_idColumn {
                get {
                    return this.columnmemberscheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_sequence_noColumn {
                get {
                    return this.columnexercise_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn program_sequence_noColumn {
                get {
                    return this.columnprogram_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn setsColumn {
                get {
                    return this.columnsets;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn numberColumn {
                get {
                    return this.columnnumber;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_restColumn {
                get {
                    return this.columntime_rest;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn durationColumn {
                get {
                    return this.columnduration;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn levelColumn {
                get {
                    return this.columnlevel;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn cardio_zoneColumn {
                get {
                    return this.columncardio_zone;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weightColumn {
                get {
                    return this.columnweight;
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
            public global::System.Data.DataColumn sets_2Column {
                get {
                    return this.columnsets_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_2Column {
                get {
                    return this.columnnumber_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_2Column {
                get {
                    return this.columnweight_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_3Column {
                get {
                    return this.columnsets_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_3Column {
                get {
                    return this.columnnumber_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_3Column {
                get {
                    return this.columnweight_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_4Column {
                get {
                    return this.columnsets_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_4Column {
                get {
                    return this.columnnumber_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_4Column {
                get {
                    return this.columnweight_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_5Column {
                get {
                    return this.columnsets_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_5Column {
                get {
                    return this.columnnumber_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_5Column {
                get {
                    return this.columnweight_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_6Column {
                get {
                    return this.columnsets_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_6Column {
                get {
                    return this.columnnumber_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_6Column {
                get {
                    return this.columnweight_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_7Column {
                get {
                    return this.columnsets_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_7Column {
                get {
                    return this.columnnumber_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_7Column {
                get {
                    return this.columnweight_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_8Column {
                get {
                    return this.columnsets_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn number_8Column {
                get {
                    return this.columnnumber_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_8Column {
                get {
                    return this.columnweight_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn supersetColumn {
                get {
                    return this.columnsuperset;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn typeColumn {
                get {
                    return this.columntype;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_2Column {
                get {
                    return this.columntype_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_3Column {
                get {
                    return this.columntype_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_4Column {
                get {
                    return this.columntype_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_5Column {
                get {
                    return this.columntype_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_6Column {
                get {
                    return this.columntype_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_7Column {
                get {
                    return this.columntype_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn type_8Column {
                get {
                    return this.columntype_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_2Column {
                get {
                    return this.columntime_rest_2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_3Column {
                get {
                    return this.columntime_rest_3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_4Column {
                get {
                    return this.columntime_rest_4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_5Column {
                get {
                    return this.columntime_rest_5;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_6Column {
                get {
                    return this.columntime_rest_6;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_7Column {
                get {
                    return this.columntime_rest_7;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn time_rest_8Column {
                get {
                    return this.columntime_rest_8;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn superset_roundsColumn {
                get {
                    return this.columnsuperset_rounds;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn superset_restColumn {
                get {
                    return this.columnsuperset_rest;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn rep_unitColumn {
                get {
                    return this.columnrep_unit;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_unitColumn {
                get {
                    return this.columnweight_unit;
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
            public STMEMBERSCHEMEEXERCISERow this[int index] {
                get {
                    return ((STMEMBERSCHEMEEXERCISERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMEMBERSCHEMEEXERCISERow(STMEMBERSCHEMEEXERCISERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEEXERCISERow FindBymemberscheme_idexercise_sequence_noprogram_sequence_no(int memberscheme_id, int exercise_sequence_no, int program_sequence_no) {
                return ((STMEMBERSCHEMEEXERCISERow)(this.Rows.Find(new object[] {
                            memberscheme_id, exercise_sequence_no, program_sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEEXERCISERow FindByexercise_sequence_no(int exercise_sequence_no) {
                return ((STMEMBERSCHEMEEXERCISERow)(this.Rows.Find(new object[] {
                            exercise_sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMEMBERSCHEMEEXERCISEDataTable cln = ((STMEMBERSCHEMEEXERCISEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMEMBERSCHEMEEXERCISEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnmemberscheme_id = base.Columns["memberscheme_id"];
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnexercise_sequence_no = base.Columns["exercise_sequence_no"];
                this.columnprogram_sequence_no = base.Columns["program_sequence_no"];
                this.columnsets = base.Columns["sets"];
                this.columnnumber = base.Columns["number"];
                this.columntime_rest = base.Columns["time_rest"];
                this.columnduration = base.Columns["duration"];
                this.columnlevel = base.Columns["level"];
                this.columncardio_zone = base.Columns["cardio_zone"];
                this.columnweight = base.Columns["weight"];
                this.columnnote = base.Columns["note"];
                this.columnsets_2 = base.Columns["sets_2"];
                this.columnnumber_2 = base.Columns["number_2"];
                this.columnweight_2 = base.Columns["weight_2"];
                this.columnsets_3 = base.Columns["sets_3"];
                this.columnnumber_3 = base.Columns["number_3"];
                this.columnweight_3 = base.Columns["weight_3"];
                this.columnsets_4 = base.Columns["sets_4"];
                this.columnnumber_4 = base.Columns["number_4"];
                this.columnweight_4 = base.Columns["weight_4"];
                this.columnsets_5 = base.Columns["sets_5"];
                this.columnnumber_5 = base.Columns["number_5"];
                this.columnweight_5 = base.Columns["weight_5"];
                this.columnsets_6 = base.Columns["sets_6"];
                this.columnnumber_6 = base.Columns["number_6"];
                this.columnweight_6 = base.Columns["weight_6"];
                this.columnsets_7 = base.Columns["sets_7"];
                this.columnnumber_7 = base.Columns["number_7"];
                this.columnweight_7 = base.Columns["weight_7"];
                this.columnsets_8 = base.Columns["sets_8"];
                this.columnnumber_8 = base.Columns["number_8"];
                this.columnweight_8 = base.Columns["weight_8"];
                this.columnsuperset = base.Columns["superset"];
                this.columntype = base.Columns["type"];
                this.columntype_2 = base.Columns["type_2"];
                this.columntype_3 = base.Columns["type_3"];
                this.columntype_4 = base.Columns["type_4"];
                this.columntype_5 = base.Columns["type_5"];
                this.columntype_6 = base.Columns["type_6"];
                this.columntype_7 = base.Columns["type_7"];
                this.columntype_8 = base.Columns["type_8"];
                this.columntime_rest_2 = base.Columns["time_rest_2"];
                this.columntime_rest_3 = base.Columns["time_rest_3"];
                this.columntime_rest_4 = base.Columns["time_rest_4"];
                this.columntime_rest_5 = base.Columns["time_rest_5"];
                this.columntime_rest_6 = base.Columns["time_rest_6"];
                this.columntime_rest_7 = base.Columns["time_rest_7"];
                this.columntime_rest_8 = base.Columns["time_rest_8"];
                this.columnsuperset_rounds = base.Columns["superset_rounds"];
                this.columnsuperset_rest = base.Columns["superset_rest"];
                this.columnrep_unit = base.Columns["rep_unit"];
                this.columnweight_unit = base.Columns["weight_unit"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnmemberscheme_id = new global::System.Data.DataColumn("memberscheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmemberscheme_id);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnexercise_sequence_no = new global::System.Data.DataColumn("exercise_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_sequence_no);
                this.columnprogram_sequence_no = new global::System.Data.DataColumn("program_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogram_sequence_no);
                this.columnsets = new global::System.Data.DataColumn("sets", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets);
                this.columnnumber = new global::System.Data.DataColumn("number", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber);
                this.columntime_rest = new global::System.Data.DataColumn("time_rest", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest);
                this.columnduration = new global::System.Data.DataColumn("duration", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration);
                this.columnlevel = new global::System.Data.DataColumn("level", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlevel);
                this.columncardio_zone = new global::System.Data.DataColumn("cardio_zone", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncardio_zone);
                this.columnweight = new global::System.Data.DataColumn("weight", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnsets_2 = new global::System.Data.DataColumn("sets_2", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_2);
                this.columnnumber_2 = new global::System.Data.DataColumn("number_2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_2);
                this.columnweight_2 = new global::System.Data.DataColumn("weight_2", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_2);
                this.columnsets_3 = new global::System.Data.DataColumn("sets_3", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_3);
                this.columnnumber_3 = new global::System.Data.DataColumn("number_3", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_3);
                this.columnweight_3 = new global::System.Data.DataColumn("weight_3", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_3);
                this.columnsets_4 = new global::System.Data.DataColumn("sets_4", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_4);
                this.columnnumber_4 = new global::System.Data.DataColumn("number_4", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_4);
                this.columnweight_4 = new global::System.Data.DataColumn("weight_4", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_4);
                this.columnsets_5 = new global::System.Data.DataColumn("sets_5", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_5);
                this.columnnumber_5 = new global::System.Data.DataColumn("number_5", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_5);
                this.columnweight_5 = new global::System.Data.DataColumn("weight_5", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_5);
                this.columnsets_6 = new global::System.Data.DataColumn("sets_6", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_6);
                this.columnnumber_6 = new global::System.Data.DataColumn("number_6", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_6);
                this.columnweight_6 = new global::System.Data.DataColumn("weight_6", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_6);
                this.columnsets_7 = new global::System.Data.DataColumn("sets_7", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_7);
                this.columnnumber_7 = new global::System.Data.DataColumn("number_7", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_7);
                this.columnweight_7 = new global::System.Data.DataColumn("weight_7", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_7);
                this.columnsets_8 = new global::System.Data.DataColumn("sets_8", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_8);
                this.columnnumber_8 = new global::System.Data.DataColumn("number_8", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnumber_8);
                this.columnweight_8 = new global::System.Data.DataColumn("weight_8", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_8);
                this.columnsuperset = new global::System.Data.DataColumn("superset", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset);
                this.columntype = new global::System.Data.DataColumn("type", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype);
                this.columntype_2 = new global::System.Data.DataColumn("type_2", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_2);
                this.columntype_3 = new global::System.Data.DataColumn("type_3", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_3);
                this.columntype_4 = new global::System.Data.DataColumn("type_4", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_4);
                this.columntype_5 = new global::System.Data.DataColumn("type_5", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_5);
                this.columntype_6 = new global::System.Data.DataColumn("type_6", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_6);
                this.columntype_7 = new global::System.Data.DataColumn("type_7", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_7);
                this.columntype_8 = new global::System.Data.DataColumn("type_8", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntype_8);
                this.columntime_rest_2 = new global::System.Data.DataColumn("time_rest_2", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_2);
                this.columntime_rest_3 = new global::System.Data.DataColumn("time_rest_3", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_3);
                this.columntime_rest_4 = new global::System.Data.DataColumn("time_rest_4", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_4);
                this.columntime_rest_5 = new global::System.Data.DataColumn("time_rest_5", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_5);
                this.columntime_rest_6 = new global::System.Data.DataColumn("time_rest_6", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_6);
                this.columntime_rest_7 = new global::System.Data.DataColumn("time_rest_7", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_7);
                this.columntime_rest_8 = new global::System.Data.DataColumn("time_rest_8", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntime_rest_8);
                this.columnsuperset_rounds = new global::System.Data.DataColumn("superset_rounds", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset_rounds);
                this.columnsuperset_rest = new global::System.Data.DataColumn("superset_rest", typeof(global::System.TimeSpan), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset_rest);
                this.columnrep_unit = new global::System.Data.DataColumn("rep_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrep_unit);
                this.columnweight_unit = new global::System.Data.DataColumn("weight_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_unit);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnmemberscheme_id,
                            this.columnexercise_sequence_no,
                            this.columnprogram_sequence_no}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEEXERCISERow NewSTMEMBERSCHEMEEXERCISERow() {
                return ((STMEMBERSCHEMEEXERCISERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMEMBERSCHEMEEXERCISERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMEMBERSCHEMEEXERCISERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMEMBERSCHEMEEXERCISERowChanged != null)) {
                    this.STMEMBERSCHEMEEXERCISERowChanged(this, new STMEMBERSCHEMEEXERCISERowChangeEvent(((STMEMBERSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMEMBERSCHEMEEXERCISERowChanging != null)) {
                    this.STMEMBERSCHEMEEXERCISERowChanging(this, new STMEMBERSCHEMEEXERCISERowChangeEvent(((STMEMBERSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMEMBERSCHEMEEXERCISERowDeleted != null)) {
                    this.STMEMBERSCHEMEEXERCISERowDeleted(this, new STMEMBERSCHEMEEXERCISERowChangeEvent(((STMEMBERSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMEMBERSCHEMEEXERCISERowDeleting != null)) {
                    this.STMEMBERSCHEMEEXERCISERowDeleting(this, new STMEMBERSCHEMEEXERCISERowChangeEvent(((STMEMBERSCHEMEEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMEMBERSCHEMEEXERCISERow(STMEMBERSCHEMEEXERCISERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STMEMBERSCHEMEEXERCISERow : global::System.Data.DataRow {

            private STMEMBERSCHEMEEXERCISEDataTable tableSTMEMBERSCHEMEEXERCISE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERSCHEMEEXERCISERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTMEMBERSCHEMEEXERCISE = ((STMEMBERSCHEMEEXERCISEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int memberscheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.memberscheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'memberscheme_id\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.memberscheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.exercise_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_sequence_no\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.exercise_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int program_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.program_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'program_sequence_no\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.program_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.setsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.setsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.numberColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.numberColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_restColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_restColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan duration {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.durationColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'duration\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.durationColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int level {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'level\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string cardio_zone {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.cardio_zoneColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'cardio_zone\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.cardio_zoneColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weightColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weightColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_2 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_2\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_2 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_2\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_2 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_2\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_3 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_3\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_3 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_3\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_3 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_3\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_4 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_4\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_4 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_4\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_4 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_4\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_5 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_5\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_5 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_5\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_5 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_5\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_6 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_6\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_6 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_6\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_6 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_6\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_7 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_7\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_7 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_7\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_7 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_7\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_8 {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.sets_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_8\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.sets_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string number_8 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.number_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'number_8\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.number_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal weight_8 {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_8\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int superset {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.supersetColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.supersetColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_2 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_2\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_3 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_3\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_4 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_4\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_5 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_5\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_6 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_6\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_7 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_7\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string type_8 {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.type_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'type_8\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.type_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_2 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_2Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_2\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_2Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_3 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_3Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_3\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_3Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_4 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_4Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_4\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_4Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_5 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_5Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_5\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_5Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_6 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_6Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_6\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_6Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_7 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_7Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_7\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_7Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan time_rest_8 {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_8Column]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'time_rest_8\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_8Column] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int superset_rounds {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEEXERCISE.superset_roundsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset_rounds\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.superset_roundsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.TimeSpan superset_rest {
                get {
                    try {
                        return ((System.TimeSpan)(this[this.tableSTMEMBERSCHEMEEXERCISE.superset_restColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset_rest\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.superset_restColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string rep_unit {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.rep_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'rep_unit\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.rep_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string weight_unit {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEEXERCISE.weight_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_unit\' in table \'STMEMBERSCHEMEEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEEXERCISE.weight_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IssetsNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.setsColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetsetsNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.setsColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnumberNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.numberColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnumberNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.numberColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_restNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_restColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_restNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_restColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsdurationNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.durationColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetdurationNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.durationColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IslevelNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.levelColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetlevelNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.levelColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscardio_zoneNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.cardio_zoneColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcardio_zoneNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.cardio_zoneColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsweightNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weightColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetweightNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weightColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_2Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_2Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_2Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_2Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_2Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_2Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_3Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_3Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_3Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_3Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_3Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_3Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_4Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_4Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_4Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_4Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_4Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_4Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_5Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_5Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_5Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_5Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_5Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_5Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_6Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_6Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_6Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_6Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_6Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_6Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_7Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_7Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_7Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_7Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_7Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_7Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issets_8Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.sets_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsets_8Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.sets_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isnumber_8Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.number_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setnumber_8Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.number_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_8Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_8Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IssupersetNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.supersetColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetsupersetNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.supersetColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IstypeNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.typeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SettypeNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.typeColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_2Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_2Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_3Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_3Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_4Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_4Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_5Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_5Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_6Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_6Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_7Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_7Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istype_8Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.type_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settype_8Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.type_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_2Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_2Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_2Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_2Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_3Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_3Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_3Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_3Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_4Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_4Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_4Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_4Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_5Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_5Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_5Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_5Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_6Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_6Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_6Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_6Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_7Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_7Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_7Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_7Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Istime_rest_8Null() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.time_rest_8Column);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Settime_rest_8Null() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.time_rest_8Column] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issuperset_roundsNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.superset_roundsColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsuperset_roundsNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.superset_roundsColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issuperset_restNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.superset_restColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsuperset_restNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.superset_restColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isrep_unitNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.rep_unitColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setrep_unitNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.rep_unitColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isweight_unitNull() {
                return this.IsNull(this.tableSTMEMBERSCHEMEEXERCISE.weight_unitColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setweight_unitNull() {
                this[this.tableSTMEMBERSCHEMEEXERCISE.weight_unitColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STMEMBERSCHEMEEXERCISERowChangeEvent : global::System.EventArgs {

            private STMEMBERSCHEMEEXERCISERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEEXERCISERowChangeEvent(STMEMBERSCHEMEEXERCISERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEEXERCISERow Row {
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
        public partial class STEXERCISEDataTable : global::System.Data.TypedTableBase<STEXERCISERow> {

            private global::System.Data.DataColumn columnactive;

            private global::System.Data.DataColumn columnattention_points;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnend_position;

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnlast_image_timstamp;

            private global::System.Data.DataColumn columnlevel;

            private global::System.Data.DataColumn columnmovement;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnpicture_hash;

            private global::System.Data.DataColumn columnstart_position;

            private global::System.Data.DataColumn columnvideo;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISERowChangeEventHandler STEXERCISERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISERowChangeEventHandler STEXERCISERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISERowChangeEventHandler STEXERCISERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISERowChangeEventHandler STEXERCISERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEDataTable() {
                this.TableName = "STEXERCISE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn activeColumn {
                get {
                    return this.columnactive;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn attention_pointsColumn {
                get {
                    return this.columnattention_points;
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
            public global::System.Data.DataColumn end_positionColumn {
                get {
                    return this.columnend_position;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_image_timstampColumn {
                get {
                    return this.columnlast_image_timstamp;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn levelColumn {
                get {
                    return this.columnlevel;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn movementColumn {
                get {
                    return this.columnmovement;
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
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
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
            public global::System.Data.DataColumn start_positionColumn {
                get {
                    return this.columnstart_position;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn videoColumn {
                get {
                    return this.columnvideo;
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
            public STEXERCISERow this[int index] {
                get {
                    return ((STEXERCISERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEXERCISERow(STEXERCISERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISERow FindByexercise_id(int exercise_id) {
                return ((STEXERCISERow)(this.Rows.Find(new object[] {
                            exercise_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEXERCISEDataTable cln = ((STEXERCISEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEXERCISEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnactive = base.Columns["active"];
                this.columnattention_points = base.Columns["attention_points"];
                this.columndescription = base.Columns["description"];
                this.columnend_position = base.Columns["end_position"];
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnlast_image_timstamp = base.Columns["last_image_timstamp"];
                this.columnlevel = base.Columns["level"];
                this.columnmovement = base.Columns["movement"];
                this.columnnote = base.Columns["note"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnpicture_hash = base.Columns["picture_hash"];
                this.columnstart_position = base.Columns["start_position"];
                this.columnvideo = base.Columns["video"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnactive = new global::System.Data.DataColumn("active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactive);
                this.columnattention_points = new global::System.Data.DataColumn("attention_points", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnattention_points);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnend_position = new global::System.Data.DataColumn("end_position", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnend_position);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnlast_image_timstamp = new global::System.Data.DataColumn("last_image_timstamp", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_image_timstamp);
                this.columnlevel = new global::System.Data.DataColumn("level", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlevel);
                this.columnmovement = new global::System.Data.DataColumn("movement", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmovement);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.columnstart_position = new global::System.Data.DataColumn("start_position", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstart_position);
                this.columnvideo = new global::System.Data.DataColumn("video", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvideo);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnexercise_id}, true));
                this.columnexercise_id.AutoIncrement = true;
                this.columnexercise_id.AutoIncrementSeed = -1;
                this.columnexercise_id.AutoIncrementStep = -1;
                this.columnexercise_id.AllowDBNull = false;
                this.columnexercise_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISERow NewSTEXERCISERow() {
                return ((STEXERCISERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEXERCISERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEXERCISERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEXERCISERowChanged != null)) {
                    this.STEXERCISERowChanged(this, new STEXERCISERowChangeEvent(((STEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEXERCISERowChanging != null)) {
                    this.STEXERCISERowChanging(this, new STEXERCISERowChangeEvent(((STEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEXERCISERowDeleted != null)) {
                    this.STEXERCISERowDeleted(this, new STEXERCISERowChangeEvent(((STEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEXERCISERowDeleting != null)) {
                    this.STEXERCISERowDeleting(this, new STEXERCISERowChangeEvent(((STEXERCISERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEXERCISERow(STEXERCISERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEXERCISERow : global::System.Data.DataRow {

            private STEXERCISEDataTable tableSTEXERCISE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEXERCISE = ((STEXERCISEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool active {
                get {
                    try {
                        return ((bool)(this[this.tableSTEXERCISE.activeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'active\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.activeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string attention_points {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.attention_pointsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'attention_points\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.attention_pointsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string end_position {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.end_positionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'end_position\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.end_positionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISE.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_image_timstamp {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEXERCISE.last_image_timstampColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_image_timstamp\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.last_image_timstampColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int level {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISE.levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'level\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string movement {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.movementColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'movement\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.movementColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISE.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string picture_hash {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.picture_hashColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'picture_hash\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.picture_hashColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string start_position {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.start_positionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'start_position\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.start_positionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string video {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISE.videoColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'video\' in table \'STEXERCISE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISE.videoColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isattention_pointsNull() {
                return this.IsNull(this.tableSTEXERCISE.attention_pointsColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setattention_pointsNull() {
                this[this.tableSTEXERCISE.attention_pointsColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isend_positionNull() {
                return this.IsNull(this.tableSTEXERCISE.end_positionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setend_positionNull() {
                this[this.tableSTEXERCISE.end_positionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_image_timstampNull() {
                return this.IsNull(this.tableSTEXERCISE.last_image_timstampColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_image_timstampNull() {
                this[this.tableSTEXERCISE.last_image_timstampColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsmovementNull() {
                return this.IsNull(this.tableSTEXERCISE.movementColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetmovementNull() {
                this[this.tableSTEXERCISE.movementColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTEXERCISE.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTEXERCISE.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispicture_hashNull() {
                return this.IsNull(this.tableSTEXERCISE.picture_hashColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpicture_hashNull() {
                this[this.tableSTEXERCISE.picture_hashColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isstart_positionNull() {
                return this.IsNull(this.tableSTEXERCISE.start_positionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setstart_positionNull() {
                this[this.tableSTEXERCISE.start_positionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsvideoNull() {
                return this.IsNull(this.tableSTEXERCISE.videoColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetvideoNull() {
                this[this.tableSTEXERCISE.videoColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEXERCISERowChangeEvent : global::System.EventArgs {

            private STEXERCISERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISERowChangeEvent(STEXERCISERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISERow Row {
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
        public partial class STEXERCISEGROUPDataTable : global::System.Data.TypedTableBase<STEXERCISEGROUPRow> {

            private global::System.Data.DataColumn columngroup_id;

            private global::System.Data.DataColumn columnexercise_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEGROUPRowChangeEventHandler STEXERCISEGROUPRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEGROUPRowChangeEventHandler STEXERCISEGROUPRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEGROUPRowChangeEventHandler STEXERCISEGROUPRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEGROUPRowChangeEventHandler STEXERCISEGROUPRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEGROUPDataTable() {
                this.TableName = "STEXERCISEGROUP";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEGROUPDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn group_idColumn {
                get {
                    return this.columngroup_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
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
            public STEXERCISEGROUPRow this[int index] {
                get {
                    return ((STEXERCISEGROUPRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEXERCISEGROUPRow(STEXERCISEGROUPRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEGROUPRow FindBygroup_idexercise_id(int group_id, int exercise_id) {
                return ((STEXERCISEGROUPRow)(this.Rows.Find(new object[] {
                            group_id, exercise_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEGROUPRow FindBygroup_id(int group_id) {
                return ((STEXERCISEGROUPRow)(this.Rows.Find(new object[] {
                            group_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEXERCISEGROUPDataTable cln = ((STEXERCISEGROUPDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEXERCISEGROUPDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columngroup_id = base.Columns["group_id"];
                this.columnexercise_id = base.Columns["exercise_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columngroup_id,
                            this.columnexercise_id}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEGROUPRow NewSTEXERCISEGROUPRow() {
                return ((STEXERCISEGROUPRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEXERCISEGROUPRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEXERCISEGROUPRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEXERCISEGROUPRowChanged != null)) {
                    this.STEXERCISEGROUPRowChanged(this, new STEXERCISEGROUPRowChangeEvent(((STEXERCISEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEXERCISEGROUPRowChanging != null)) {
                    this.STEXERCISEGROUPRowChanging(this, new STEXERCISEGROUPRowChangeEvent(((STEXERCISEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEXERCISEGROUPRowDeleted != null)) {
                    this.STEXERCISEGROUPRowDeleted(this, new STEXERCISEGROUPRowChangeEvent(((STEXERCISEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEXERCISEGROUPRowDeleting != null)) {
                    this.STEXERCISEGROUPRowDeleting(this, new STEXERCISEGROUPRowChangeEvent(((STEXERCISEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEXERCISEGROUPRow(STEXERCISEGROUPRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEXERCISEGROUPRow : global::System.Data.DataRow {

            private STEXERCISEGROUPDataTable tableSTEXERCISEGROUP;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEGROUPRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEXERCISEGROUP = ((STEXERCISEGROUPDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEGROUP.group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'group_id\' in table \'STEXERCISEGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEGROUP.group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEGROUP.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STEXERCISEGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEGROUP.exercise_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEXERCISEGROUPRowChangeEvent : global::System.EventArgs {

            private STEXERCISEGROUPRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEGROUPRowChangeEvent(STEXERCISEGROUPRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEGROUPRow Row {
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
        public partial class STEXERCISEMATERIALDataTable : global::System.Data.TypedTableBase<STEXERCISEMATERIALRow> {

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnmaterial_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMATERIALRowChangeEventHandler STEXERCISEMATERIALRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMATERIALRowChangeEventHandler STEXERCISEMATERIALRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMATERIALRowChangeEventHandler STEXERCISEMATERIALRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMATERIALRowChangeEventHandler STEXERCISEMATERIALRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMATERIALDataTable() {
                this.TableName = "STEXERCISEMATERIAL";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEMATERIALDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn material_idColumn {
                get {
                    return this.columnmaterial_id;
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
            public STEXERCISEMATERIALRow this[int index] {
                get {
                    return ((STEXERCISEMATERIALRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEXERCISEMATERIALRow(STEXERCISEMATERIALRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMATERIALRow FindBymaterial_idexercise_id(int material_id, int exercise_id) {
                return ((STEXERCISEMATERIALRow)(this.Rows.Find(new object[] {
                            material_id, exercise_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMATERIALRow FindByexercise_id(int exercise_id) {
                return ((STEXERCISEMATERIALRow)(this.Rows.Find(new object[] {
                            exercise_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEXERCISEMATERIALDataTable cln = ((STEXERCISEMATERIALDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEXERCISEMATERIALDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnmaterial_id = base.Columns["material_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnmaterial_id = new global::System.Data.DataColumn("material_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmaterial_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnmaterial_id,
                            this.columnexercise_id}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMATERIALRow NewSTEXERCISEMATERIALRow() {
                return ((STEXERCISEMATERIALRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEXERCISEMATERIALRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEXERCISEMATERIALRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEXERCISEMATERIALRowChanged != null)) {
                    this.STEXERCISEMATERIALRowChanged(this, new STEXERCISEMATERIALRowChangeEvent(((STEXERCISEMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEXERCISEMATERIALRowChanging != null)) {
                    this.STEXERCISEMATERIALRowChanging(this, new STEXERCISEMATERIALRowChangeEvent(((STEXERCISEMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEXERCISEMATERIALRowDeleted != null)) {
                    this.STEXERCISEMATERIALRowDeleted(this, new STEXERCISEMATERIALRowChangeEvent(((STEXERCISEMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEXERCISEMATERIALRowDeleting != null)) {
                    this.STEXERCISEMATERIALRowDeleting(this, new STEXERCISEMATERIALRowChangeEvent(((STEXERCISEMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEXERCISEMATERIALRow(STEXERCISEMATERIALRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEXERCISEMATERIALRow : global::System.Data.DataRow {

            private STEXERCISEMATERIALDataTable tableSTEXERCISEMATERIAL;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEMATERIALRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEXERCISEMATERIAL = ((STEXERCISEMATERIALDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEMATERIAL.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STEXERCISEMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEMATERIAL.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int material_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEMATERIAL.material_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'material_id\' in table \'STEXERCISEMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEMATERIAL.material_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEXERCISEMATERIALRowChangeEvent : global::System.EventArgs {

            private STEXERCISEMATERIALRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMATERIALRowChangeEvent(STEXERCISEMATERIALRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMATERIALRow Row {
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
        public partial class STEXERCISEMUSCLEDataTable : global::System.Data.TypedTableBase<STEXERCISEMUSCLERow> {

            private global::System.Data.DataColumn columnmuscle_id;

            private global::System.Data.DataColumn columnexercise_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMUSCLERowChangeEventHandler STEXERCISEMUSCLERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMUSCLERowChangeEventHandler STEXERCISEMUSCLERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMUSCLERowChangeEventHandler STEXERCISEMUSCLERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEMUSCLERowChangeEventHandler STEXERCISEMUSCLERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMUSCLEDataTable() {
                this.TableName = "STEXERCISEMUSCLE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEMUSCLEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn muscle_idColumn {
                get {
                    return this.columnmuscle_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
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
            public STEXERCISEMUSCLERow this[int index] {
                get {
                    return ((STEXERCISEMUSCLERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEXERCISEMUSCLERow(STEXERCISEMUSCLERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMUSCLERow FindBymuscle_idexercise_id(int muscle_id, int exercise_id) {
                return ((STEXERCISEMUSCLERow)(this.Rows.Find(new object[] {
                            muscle_id, exercise_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMUSCLERow FindBymuscle_id(int muscle_id) {
                return ((STEXERCISEMUSCLERow)(this.Rows.Find(new object[] {
                            muscle_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEXERCISEMUSCLEDataTable cln = ((STEXERCISEMUSCLEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEXERCISEMUSCLEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnmuscle_id = base.Columns["muscle_id"];
                this.columnexercise_id = base.Columns["exercise_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnmuscle_id = new global::System.Data.DataColumn("muscle_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmuscle_id);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnmuscle_id,
                            this.columnexercise_id}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMUSCLERow NewSTEXERCISEMUSCLERow() {
                return ((STEXERCISEMUSCLERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEXERCISEMUSCLERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEXERCISEMUSCLERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEXERCISEMUSCLERowChanged != null)) {
                    this.STEXERCISEMUSCLERowChanged(this, new STEXERCISEMUSCLERowChangeEvent(((STEXERCISEMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEXERCISEMUSCLERowChanging != null)) {
                    this.STEXERCISEMUSCLERowChanging(this, new STEXERCISEMUSCLERowChangeEvent(((STEXERCISEMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEXERCISEMUSCLERowDeleted != null)) {
                    this.STEXERCISEMUSCLERowDeleted(this, new STEXERCISEMUSCLERowChangeEvent(((STEXERCISEMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEXERCISEMUSCLERowDeleting != null)) {
                    this.STEXERCISEMUSCLERowDeleting(this, new STEXERCISEMUSCLERowChangeEvent(((STEXERCISEMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEXERCISEMUSCLERow(STEXERCISEMUSCLERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEXERCISEMUSCLERow : global::System.Data.DataRow {

            private STEXERCISEMUSCLEDataTable tableSTEXERCISEMUSCLE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEMUSCLERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEXERCISEMUSCLE = ((STEXERCISEMUSCLEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int muscle_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEMUSCLE.muscle_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'muscle_id\' in table \'STEXERCISEMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEMUSCLE.muscle_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEMUSCLE.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STEXERCISEMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEMUSCLE.exercise_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEXERCISEMUSCLERowChangeEvent : global::System.EventArgs {

            private STEXERCISEMUSCLERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMUSCLERowChangeEvent(STEXERCISEMUSCLERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEMUSCLERow Row {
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
        public partial class STEXERCISEPICTUREDataTable : global::System.Data.TypedTableBase<STEXERCISEPICTURERow> {

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnpicture;

            private global::System.Data.DataColumn columnpicture_hash;

            private global::System.Data.DataColumn columnsequence_no;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEPICTURERowChangeEventHandler STEXERCISEPICTURERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEPICTURERowChangeEventHandler STEXERCISEPICTURERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEPICTURERowChangeEventHandler STEXERCISEPICTURERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STEXERCISEPICTURERowChangeEventHandler STEXERCISEPICTURERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEPICTUREDataTable() {
                this.TableName = "STEXERCISEPICTURE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEPICTUREDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn pictureColumn {
                get {
                    return this.columnpicture;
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
            public global::System.Data.DataColumn sequence_noColumn {
                get {
                    return this.columnsequence_no;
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
            public STEXERCISEPICTURERow this[int index] {
                get {
                    return ((STEXERCISEPICTURERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTEXERCISEPICTURERow(STEXERCISEPICTURERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEPICTURERow FindByexercise_idsequence_no(int exercise_id, int sequence_no) {
                return ((STEXERCISEPICTURERow)(this.Rows.Find(new object[] {
                            exercise_id, sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEPICTURERow FindBysequence_no(int sequence_no) {
                return ((STEXERCISEPICTURERow)(this.Rows.Find(new object[] {
                            sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STEXERCISEPICTUREDataTable cln = ((STEXERCISEPICTUREDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STEXERCISEPICTUREDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncreated_on = base.Columns["created_on"];
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnpicture = base.Columns["picture"];
                this.columnpicture_hash = base.Columns["picture_hash"];
                this.columnsequence_no = base.Columns["sequence_no"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnpicture = new global::System.Data.DataColumn("picture", typeof(byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.columnsequence_no = new global::System.Data.DataColumn("sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsequence_no);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnexercise_id,
                            this.columnsequence_no}, true));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEPICTURERow NewSTEXERCISEPICTURERow() {
                return ((STEXERCISEPICTURERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STEXERCISEPICTURERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STEXERCISEPICTURERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STEXERCISEPICTURERowChanged != null)) {
                    this.STEXERCISEPICTURERowChanged(this, new STEXERCISEPICTURERowChangeEvent(((STEXERCISEPICTURERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STEXERCISEPICTURERowChanging != null)) {
                    this.STEXERCISEPICTURERowChanging(this, new STEXERCISEPICTURERowChangeEvent(((STEXERCISEPICTURERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STEXERCISEPICTURERowDeleted != null)) {
                    this.STEXERCISEPICTURERowDeleted(this, new STEXERCISEPICTURERowChangeEvent(((STEXERCISEPICTURERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STEXERCISEPICTURERowDeleting != null)) {
                    this.STEXERCISEPICTURERowDeleting(this, new STEXERCISEPICTURERowChangeEvent(((STEXERCISEPICTURERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTEXERCISEPICTURERow(STEXERCISEPICTURERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STEXERCISEPICTURERow : global::System.Data.DataRow {

            private STEXERCISEPICTUREDataTable tableSTEXERCISEPICTURE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STEXERCISEPICTURERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTEXERCISEPICTURE = ((STEXERCISEPICTUREDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTEXERCISEPICTURE.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STEXERCISEPICTURE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEPICTURE.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEPICTURE.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STEXERCISEPICTURE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEPICTURE.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public byte[] picture {
                get {
                    try {
                        return ((byte[])(this[this.tableSTEXERCISEPICTURE.pictureColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'picture\' in table \'STEXERCISEPICTURE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEPICTURE.pictureColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string picture_hash {
                get {
                    try {
                        return ((string)(this[this.tableSTEXERCISEPICTURE.picture_hashColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'picture_hash\' in table \'STEXERCISEPICTURE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEPICTURE.picture_hashColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTEXERCISEPICTURE.sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sequence_no\' in table \'STEXERCISEPICTURE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTEXERCISEPICTURE.sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispicture_hashNull() {
                return this.IsNull(this.tableSTEXERCISEPICTURE.picture_hashColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpicture_hashNull() {
                this[this.tableSTEXERCISEPICTURE.picture_hashColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STEXERCISEPICTURERowChangeEvent : global::System.EventArgs {

            private STEXERCISEPICTURERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEPICTURERowChangeEvent(STEXERCISEPICTURERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STEXERCISEPICTURERow Row {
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
        public partial class STMATERIALDataTable : global::System.Data.TypedTableBase<STMATERIALRow> {

            private global::System.Data.DataColumn columnactive;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnmaterial_id;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnpicture_hash;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMATERIALRowChangeEventHandler STMATERIALRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMATERIALRowChangeEventHandler STMATERIALRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMATERIALRowChangeEventHandler STMATERIALRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMATERIALRowChangeEventHandler STMATERIALRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMATERIALDataTable() {
                this.TableName = "STMATERIAL";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMATERIALDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn activeColumn {
                get {
                    return this.columnactive;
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
            public global::System.Data.DataColumn material_idColumn {
                get {
                    return this.columnmaterial_id;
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
            public global::System.Data.DataColumn picture_hashColumn {
                get {
                    return this.columnpicture_hash;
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
            public STMATERIALRow this[int index] {
                get {
                    return ((STMATERIALRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMATERIALRow(STMATERIALRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMATERIALRow FindBymaterial_id(int material_id) {
                return ((STMATERIALRow)(this.Rows.Find(new object[] {
                            material_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMATERIALDataTable cln = ((STMATERIALDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMATERIALDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnactive = base.Columns["active"];
                this.columndescription = base.Columns["description"];
                this.columnmaterial_id = base.Columns["material_id"];
                this.columnnote = base.Columns["note"];
                this.columnpicture_hash = base.Columns["picture_hash"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnactive = new global::System.Data.DataColumn("active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactive);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnmaterial_id = new global::System.Data.DataColumn("material_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmaterial_id);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnmaterial_id}, true));
                this.columnmaterial_id.AutoIncrement = true;
                this.columnmaterial_id.AutoIncrementSeed = -1;
                this.columnmaterial_id.AutoIncrementStep = -1;
                this.columnmaterial_id.AllowDBNull = false;
                this.columnmaterial_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMATERIALRow NewSTMATERIALRow() {
                return ((STMATERIALRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMATERIALRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMATERIALRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMATERIALRowChanged != null)) {
                    this.STMATERIALRowChanged(this, new STMATERIALRowChangeEvent(((STMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMATERIALRowChanging != null)) {
                    this.STMATERIALRowChanging(this, new STMATERIALRowChangeEvent(((STMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMATERIALRowDeleted != null)) {
                    this.STMATERIALRowDeleted(this, new STMATERIALRowChangeEvent(((STMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMATERIALRowDeleting != null)) {
                    this.STMATERIALRowDeleting(this, new STMATERIALRowChangeEvent(((STMATERIALRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMATERIALRow(STMATERIALRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STMATERIALRow : global::System.Data.DataRow {

            private STMATERIALDataTable tableSTMATERIAL;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMATERIALRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTMATERIAL = ((STMATERIALDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool active {
                get {
                    try {
                        return ((bool)(this[this.tableSTMATERIAL.activeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'active\' in table \'STMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMATERIAL.activeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTMATERIAL.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMATERIAL.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int material_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMATERIAL.material_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'material_id\' in table \'STMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMATERIAL.material_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTMATERIAL.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMATERIAL.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string picture_hash {
                get {
                    try {
                        return ((string)(this[this.tableSTMATERIAL.picture_hashColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'picture_hash\' in table \'STMATERIAL\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMATERIAL.picture_hashColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTMATERIAL.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTMATERIAL.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispicture_hashNull() {
                return this.IsNull(this.tableSTMATERIAL.picture_hashColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpicture_hashNull() {
                this[this.tableSTMATERIAL.picture_hashColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STMATERIALRowChangeEvent : global::System.EventArgs {

            private STMATERIALRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMATERIALRowChangeEvent(STMATERIALRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMATERIALRow Row {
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
        public partial class STMEMBERSCHEMEDAYDataTable : global::System.Data.TypedTableBase<STMEMBERSCHEMEDAYRow> {

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnmemberscheme_id;

            private global::System.Data.DataColumn columnprogram_sequence_no;

            private global::System.Data.DataColumn columnmember_scheme_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEDAYRowChangeEventHandler STMEMBERSCHEMEDAYRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEDAYRowChangeEventHandler STMEMBERSCHEMEDAYRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEDAYRowChangeEventHandler STMEMBERSCHEMEDAYRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMEDAYRowChangeEventHandler STMEMBERSCHEMEDAYRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEDAYDataTable() {
                this.TableName = "STMEMBERSCHEMEDAY";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERSCHEMEDAYDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn memberscheme_idColumn {
                get {
                    return this.columnmemberscheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn program_sequence_noColumn {
                get {
                    return this.columnprogram_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn member_scheme_idColumn {
                get {
                    return this.columnmember_scheme_id;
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
            public STMEMBERSCHEMEDAYRow this[int index] {
                get {
                    return ((STMEMBERSCHEMEDAYRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMEMBERSCHEMEDAYRow(STMEMBERSCHEMEDAYRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEDAYRow FindByprogram_sequence_no(int program_sequence_no) {
                return ((STMEMBERSCHEMEDAYRow)(this.Rows.Find(new object[] {
                            program_sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMEMBERSCHEMEDAYDataTable cln = ((STMEMBERSCHEMEDAYDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMEMBERSCHEMEDAYDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columndescription = base.Columns["description"];
                this.columnmemberscheme_id = base.Columns["memberscheme_id"];
                this.columnprogram_sequence_no = base.Columns["program_sequence_no"];
                this.columnmember_scheme_id = base.Columns["member_scheme_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnmemberscheme_id = new global::System.Data.DataColumn("memberscheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmemberscheme_id);
                this.columnprogram_sequence_no = new global::System.Data.DataColumn("program_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogram_sequence_no);
                this.columnmember_scheme_id = new global::System.Data.DataColumn("member_scheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_scheme_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnprogram_sequence_no}, true));
                this.columnprogram_sequence_no.AutoIncrement = true;
                this.columnprogram_sequence_no.AutoIncrementSeed = -1;
                this.columnprogram_sequence_no.AutoIncrementStep = -1;
                this.columnprogram_sequence_no.AllowDBNull = false;
                this.columnprogram_sequence_no.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEDAYRow NewSTMEMBERSCHEMEDAYRow() {
                return ((STMEMBERSCHEMEDAYRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMEMBERSCHEMEDAYRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMEMBERSCHEMEDAYRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMEMBERSCHEMEDAYRowChanged != null)) {
                    this.STMEMBERSCHEMEDAYRowChanged(this, new STMEMBERSCHEMEDAYRowChangeEvent(((STMEMBERSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMEMBERSCHEMEDAYRowChanging != null)) {
                    this.STMEMBERSCHEMEDAYRowChanging(this, new STMEMBERSCHEMEDAYRowChangeEvent(((STMEMBERSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMEMBERSCHEMEDAYRowDeleted != null)) {
                    this.STMEMBERSCHEMEDAYRowDeleted(this, new STMEMBERSCHEMEDAYRowChangeEvent(((STMEMBERSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMEMBERSCHEMEDAYRowDeleting != null)) {
                    this.STMEMBERSCHEMEDAYRowDeleting(this, new STMEMBERSCHEMEDAYRowChangeEvent(((STMEMBERSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMEMBERSCHEMEDAYRow(STMEMBERSCHEMEDAYRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STMEMBERSCHEMEDAYRow : global::System.Data.DataRow {

            private STMEMBERSCHEMEDAYDataTable tableSTMEMBERSCHEMEDAY;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERSCHEMEDAYRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTMEMBERSCHEMEDAY = ((STMEMBERSCHEMEDAYDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEMEDAY.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STMEMBERSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEDAY.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int memberscheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEDAY.memberscheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'memberscheme_id\' in table \'STMEMBERSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEDAY.memberscheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int program_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEDAY.program_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'program_sequence_no\' in table \'STMEMBERSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEDAY.program_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_scheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEMEDAY.member_scheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'member_scheme_id\' in table \'STMEMBERSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEMEDAY.member_scheme_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STMEMBERSCHEMEDAYRowChangeEvent : global::System.EventArgs {

            private STMEMBERSCHEMEDAYRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEDAYRowChangeEvent(STMEMBERSCHEMEDAYRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEDAYRow Row {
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
        public partial class STMEMBERSCHEMEDataTable : global::System.Data.TypedTableBase<STMEMBERSCHEMERow> {

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnmember_id;

            private global::System.Data.DataColumn columnvalid_from;

            private global::System.Data.DataColumn columnduration_minutes;

            private global::System.Data.DataColumn columnfriday;

            private global::System.Data.DataColumn columngroup_id;

            private global::System.Data.DataColumn columnlevel;

            private global::System.Data.DataColumn columnmemberscheme_id;

            private global::System.Data.DataColumn columnmonday;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnsaturday;

            private global::System.Data.DataColumn columnsunday;

            private global::System.Data.DataColumn columntemplate_id;

            private global::System.Data.DataColumn columnthursday;

            private global::System.Data.DataColumn columntuesday;

            private global::System.Data.DataColumn columnwednesday;

            private global::System.Data.DataColumn columnarchived;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnlast_modified_on;

            private global::System.Data.DataColumn columnlock_emp_id;

            private global::System.Data.DataColumn columnlock_expires_on;

            private global::System.Data.DataColumn columnprogression;

            private global::System.Data.DataColumn columnprogression_applied_on;

            private global::System.Data.DataColumn columnprogression_week_applied;

            private global::System.Data.DataColumn columnsource_scheme_id;

            private global::System.Data.DataColumn columnvalid_until;

            private global::System.Data.DataColumn columnversion;

            private global::System.Data.DataColumn columnweeks;

            private global::System.Data.DataColumn columndate;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMERowChangeEventHandler STMEMBERSCHEMERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMERowChangeEventHandler STMEMBERSCHEMERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMERowChangeEventHandler STMEMBERSCHEMERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERSCHEMERowChangeEventHandler STMEMBERSCHEMERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMEDataTable() {
                this.TableName = "STMEMBERSCHEME";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERSCHEMEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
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
            public global::System.Data.DataColumn valid_fromColumn {
                get {
                    return this.columnvalid_from;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn duration_minutesColumn {
                get {
                    return this.columnduration_minutes;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn fridayColumn {
                get {
                    return this.columnfriday;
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
            public global::System.Data.DataColumn levelColumn {
                get {
                    return this.columnlevel;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn memberscheme_idColumn {
                get {
                    return this.columnmemberscheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn mondayColumn {
                get {
                    return this.columnmonday;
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
            public global::System.Data.DataColumn saturdayColumn {
                get {
                    return this.columnsaturday;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sundayColumn {
                get {
                    return this.columnsunday;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn template_idColumn {
                get {
                    return this.columntemplate_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn thursdayColumn {
                get {
                    return this.columnthursday;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn tuesdayColumn {
                get {
                    return this.columntuesday;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn wednesdayColumn {
                get {
                    return this.columnwednesday;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn archivedColumn {
                get {
                    return this.columnarchived;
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
            public global::System.Data.DataColumn last_modified_onColumn {
                get {
                    return this.columnlast_modified_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn lock_emp_idColumn {
                get {
                    return this.columnlock_emp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn lock_expires_onColumn {
                get {
                    return this.columnlock_expires_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn progressionColumn {
                get {
                    return this.columnprogression;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn progression_applied_onColumn {
                get {
                    return this.columnprogression_applied_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn progression_week_appliedColumn {
                get {
                    return this.columnprogression_week_applied;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn source_scheme_idColumn {
                get {
                    return this.columnsource_scheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn valid_untilColumn {
                get {
                    return this.columnvalid_until;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn versionColumn {
                get {
                    return this.columnversion;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weeksColumn {
                get {
                    return this.columnweeks;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn dateColumn {
                get {
                    return this.columndate;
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
            public STMEMBERSCHEMERow this[int index] {
                get {
                    return ((STMEMBERSCHEMERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMEMBERSCHEMERow(STMEMBERSCHEMERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMERow FindBymemberscheme_id(int memberscheme_id) {
                return ((STMEMBERSCHEMERow)(this.Rows.Find(new object[] {
                            memberscheme_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMEMBERSCHEMEDataTable cln = ((STMEMBERSCHEMEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMEMBERSCHEMEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncreated_by = base.Columns["created_by"];
                this.columncreated_on = base.Columns["created_on"];
                this.columndescription = base.Columns["description"];
                this.columnmember_id = base.Columns["member_id"];
                this.columnvalid_from = base.Columns["valid_from"];
                this.columnduration_minutes = base.Columns["duration_minutes"];
                this.columnfriday = base.Columns["friday"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnlevel = base.Columns["level"];
                this.columnmemberscheme_id = base.Columns["memberscheme_id"];
                this.columnmonday = base.Columns["monday"];
                this.columnnote = base.Columns["note"];
                this.columnsaturday = base.Columns["saturday"];
                this.columnsunday = base.Columns["sunday"];
                this.columntemplate_id = base.Columns["template_id"];
                this.columnthursday = base.Columns["thursday"];
                this.columntuesday = base.Columns["tuesday"];
                this.columnwednesday = base.Columns["wednesday"];
                this.columnarchived = base.Columns["archived"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnlast_modified_on = base.Columns["last_modified_on"];
                this.columnlock_emp_id = base.Columns["lock_emp_id"];
                this.columnlock_expires_on = base.Columns["lock_expires_on"];
                this.columnprogression = base.Columns["progression"];
                this.columnprogression_applied_on = base.Columns["progression_applied_on"];
                this.columnprogression_week_applied = base.Columns["progression_week_applied"];
                this.columnsource_scheme_id = base.Columns["source_scheme_id"];
                this.columnvalid_until = base.Columns["valid_until"];
                this.columnversion = base.Columns["version"];
                this.columnweeks = base.Columns["weeks"];
                this.columndate = base.Columns["date"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnmember_id = new global::System.Data.DataColumn("member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_id);
                this.columnvalid_from = new global::System.Data.DataColumn("valid_from", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalid_from);
                this.columnduration_minutes = new global::System.Data.DataColumn("duration_minutes", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration_minutes);
                this.columnfriday = new global::System.Data.DataColumn("friday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfriday);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnlevel = new global::System.Data.DataColumn("level", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlevel);
                this.columnmemberscheme_id = new global::System.Data.DataColumn("memberscheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmemberscheme_id);
                this.columnmonday = new global::System.Data.DataColumn("monday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmonday);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnsaturday = new global::System.Data.DataColumn("saturday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsaturday);
                this.columnsunday = new global::System.Data.DataColumn("sunday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsunday);
                this.columntemplate_id = new global::System.Data.DataColumn("template_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntemplate_id);
                this.columnthursday = new global::System.Data.DataColumn("thursday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnthursday);
                this.columntuesday = new global::System.Data.DataColumn("tuesday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntuesday);
                this.columnwednesday = new global::System.Data.DataColumn("wednesday", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnwednesday);
                this.columnarchived = new global::System.Data.DataColumn("archived", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnarchived);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnlast_modified_on = new global::System.Data.DataColumn("last_modified_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified_on);
                this.columnlock_emp_id = new global::System.Data.DataColumn("lock_emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlock_emp_id);
                this.columnlock_expires_on = new global::System.Data.DataColumn("lock_expires_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlock_expires_on);
                this.columnprogression = new global::System.Data.DataColumn("progression", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogression);
                this.columnprogression_applied_on = new global::System.Data.DataColumn("progression_applied_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogression_applied_on);
                this.columnprogression_week_applied = new global::System.Data.DataColumn("progression_week_applied", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogression_week_applied);
                this.columnsource_scheme_id = new global::System.Data.DataColumn("source_scheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsource_scheme_id);
                this.columnvalid_until = new global::System.Data.DataColumn("valid_until", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalid_until);
                this.columnversion = new global::System.Data.DataColumn("version", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnversion);
                this.columnweeks = new global::System.Data.DataColumn("weeks", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweeks);
                this.columndate = new global::System.Data.DataColumn("date", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndate);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnmemberscheme_id}, true));
                this.columnmemberscheme_id.AutoIncrement = true;
                this.columnmemberscheme_id.AutoIncrementSeed = -1;
                this.columnmemberscheme_id.AutoIncrementStep = -1;
                this.columnmemberscheme_id.AllowDBNull = false;
                this.columnmemberscheme_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMERow NewSTMEMBERSCHEMERow() {
                return ((STMEMBERSCHEMERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMEMBERSCHEMERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMEMBERSCHEMERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMEMBERSCHEMERowChanged != null)) {
                    this.STMEMBERSCHEMERowChanged(this, new STMEMBERSCHEMERowChangeEvent(((STMEMBERSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMEMBERSCHEMERowChanging != null)) {
                    this.STMEMBERSCHEMERowChanging(this, new STMEMBERSCHEMERowChangeEvent(((STMEMBERSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMEMBERSCHEMERowDeleted != null)) {
                    this.STMEMBERSCHEMERowDeleted(this, new STMEMBERSCHEMERowChangeEvent(((STMEMBERSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMEMBERSCHEMERowDeleting != null)) {
                    this.STMEMBERSCHEMERowDeleting(this, new STMEMBERSCHEMERowChangeEvent(((STMEMBERSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMEMBERSCHEMERow(STMEMBERSCHEMERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STMEMBERSCHEMERow : global::System.Data.DataRow {

            private STMEMBERSCHEMEDataTable tableSTMEMBERSCHEME;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERSCHEMERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTMEMBERSCHEME = ((STMEMBERSCHEMEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEME.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEME.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.member_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'member_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.member_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime valid_from {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.valid_fromColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'valid_from\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.valid_fromColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int duration_minutes {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.duration_minutesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'duration_minutes\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.duration_minutesColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool friday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.fridayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'friday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.fridayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'group_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int level {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'level\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int memberscheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.memberscheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'memberscheme_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.memberscheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool monday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.mondayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'monday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.mondayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEME.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool saturday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.saturdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'saturday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.saturdayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool sunday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.sundayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sunday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.sundayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int template_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.template_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'template_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.template_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool thursday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.thursdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'thursday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.thursdayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool tuesday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.tuesdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'tuesday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.tuesdayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool wednesday {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.wednesdayColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'wednesday\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.wednesdayColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool archived {
                get {
                    try {
                        return ((bool)(this[this.tableSTMEMBERSCHEME.archivedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'archived\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.archivedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_modified_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.last_modified_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_modified_on\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.last_modified_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int lock_emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.lock_emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'lock_emp_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.lock_emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime lock_expires_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.lock_expires_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'lock_expires_on\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.lock_expires_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string progression {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERSCHEME.progressionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'progression\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.progressionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime progression_applied_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.progression_applied_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'progression_applied_on\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.progression_applied_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int progression_week_applied {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.progression_week_appliedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'progression_week_applied\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.progression_week_appliedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int source_scheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.source_scheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'source_scheme_id\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.source_scheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime valid_until {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.valid_untilColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'valid_until\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.valid_untilColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int version {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.versionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'version\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.versionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int weeks {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERSCHEME.weeksColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weeks\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.weeksColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime date {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERSCHEME.dateColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'date\' in table \'STMEMBERSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSCHEME.dateColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscreated_byNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.created_byColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcreated_byNull() {
                this[this.tableSTMEMBERSCHEME.created_byColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isduration_minutesNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.duration_minutesColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setduration_minutesNull() {
                this[this.tableSTMEMBERSCHEME.duration_minutesColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTMEMBERSCHEME.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsarchivedNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.archivedColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetarchivedNull() {
                this[this.tableSTMEMBERSCHEME.archivedColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isemp_idNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.emp_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setemp_idNull() {
                this[this.tableSTMEMBERSCHEME.emp_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_modified_onNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.last_modified_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_modified_onNull() {
                this[this.tableSTMEMBERSCHEME.last_modified_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islock_emp_idNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.lock_emp_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlock_emp_idNull() {
                this[this.tableSTMEMBERSCHEME.lock_emp_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islock_expires_onNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.lock_expires_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlock_expires_onNull() {
                this[this.tableSTMEMBERSCHEME.lock_expires_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsprogressionNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.progressionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetprogressionNull() {
                this[this.tableSTMEMBERSCHEME.progressionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isprogression_applied_onNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.progression_applied_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setprogression_applied_onNull() {
                this[this.tableSTMEMBERSCHEME.progression_applied_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isprogression_week_appliedNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.progression_week_appliedColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setprogression_week_appliedNull() {
                this[this.tableSTMEMBERSCHEME.progression_week_appliedColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issource_scheme_idNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.source_scheme_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsource_scheme_idNull() {
                this[this.tableSTMEMBERSCHEME.source_scheme_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isvalid_untilNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.valid_untilColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setvalid_untilNull() {
                this[this.tableSTMEMBERSCHEME.valid_untilColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsversionNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.versionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetversionNull() {
                this[this.tableSTMEMBERSCHEME.versionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsweeksNull() {
                return this.IsNull(this.tableSTMEMBERSCHEME.weeksColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetweeksNull() {
                this[this.tableSTMEMBERSCHEME.weeksColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STMEMBERSCHEMERowChangeEvent : global::System.EventArgs {

            private STMEMBERSCHEMERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMERowChangeEvent(STMEMBERSCHEMERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERSCHEMERow Row {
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
        public partial class STMUSCLEDataTable : global::System.Data.TypedTableBase<STMUSCLERow> {

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnlevel;

            private global::System.Data.DataColumn columnmuscle_id;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnparent_id;

            private global::System.Data.DataColumn columnpicture_hash;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMUSCLERowChangeEventHandler STMUSCLERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMUSCLERowChangeEventHandler STMUSCLERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMUSCLERowChangeEventHandler STMUSCLERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMUSCLERowChangeEventHandler STMUSCLERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMUSCLEDataTable() {
                this.TableName = "STMUSCLE";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMUSCLEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn levelColumn {
                get {
                    return this.columnlevel;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn muscle_idColumn {
                get {
                    return this.columnmuscle_id;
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
            public global::System.Data.DataColumn parent_idColumn {
                get {
                    return this.columnparent_id;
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
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMUSCLERow this[int index] {
                get {
                    return ((STMUSCLERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMUSCLERow(STMUSCLERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMUSCLERow FindBymuscle_id(int muscle_id) {
                return ((STMUSCLERow)(this.Rows.Find(new object[] {
                            muscle_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMUSCLEDataTable cln = ((STMUSCLEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMUSCLEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columndescription = base.Columns["description"];
                this.columnlevel = base.Columns["level"];
                this.columnmuscle_id = base.Columns["muscle_id"];
                this.columnnote = base.Columns["note"];
                this.columnparent_id = base.Columns["parent_id"];
                this.columnpicture_hash = base.Columns["picture_hash"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnlevel = new global::System.Data.DataColumn("level", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlevel);
                this.columnmuscle_id = new global::System.Data.DataColumn("muscle_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmuscle_id);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnparent_id = new global::System.Data.DataColumn("parent_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnparent_id);
                this.columnpicture_hash = new global::System.Data.DataColumn("picture_hash", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnpicture_hash);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnmuscle_id}, true));
                this.columnmuscle_id.AutoIncrement = true;
                this.columnmuscle_id.AutoIncrementSeed = -1;
                this.columnmuscle_id.AutoIncrementStep = -1;
                this.columnmuscle_id.AllowDBNull = false;
                this.columnmuscle_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMUSCLERow NewSTMUSCLERow() {
                return ((STMUSCLERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMUSCLERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMUSCLERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMUSCLERowChanged != null)) {
                    this.STMUSCLERowChanged(this, new STMUSCLERowChangeEvent(((STMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMUSCLERowChanging != null)) {
                    this.STMUSCLERowChanging(this, new STMUSCLERowChangeEvent(((STMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMUSCLERowDeleted != null)) {
                    this.STMUSCLERowDeleted(this, new STMUSCLERowChangeEvent(((STMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMUSCLERowDeleting != null)) {
                    this.STMUSCLERowDeleting(this, new STMUSCLERowChangeEvent(((STMUSCLERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMUSCLERow(STMUSCLERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STMUSCLERow : global::System.Data.DataRow {

            private STMUSCLEDataTable tableSTMUSCLE;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMUSCLERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTMUSCLE = ((STMUSCLEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTMUSCLE.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMUSCLE.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int level {
                get {
                    try {
                        return ((int)(this[this.tableSTMUSCLE.levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'level\' in table \'STMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMUSCLE.levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int muscle_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMUSCLE.muscle_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'muscle_id\' in table \'STMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMUSCLE.muscle_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTMUSCLE.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMUSCLE.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int parent_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMUSCLE.parent_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'parent_id\' in table \'STMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMUSCLE.parent_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string picture_hash {
                get {
                    try {
                        return ((string)(this[this.tableSTMUSCLE.picture_hashColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'picture_hash\' in table \'STMUSCLE\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMUSCLE.picture_hashColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTMUSCLE.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTMUSCLE.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isparent_idNull() {
                return this.IsNull(this.tableSTMUSCLE.parent_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setparent_idNull() {
                this[this.tableSTMUSCLE.parent_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispicture_hashNull() {
                return this.IsNull(this.tableSTMUSCLE.picture_hashColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpicture_hashNull() {
                this[this.tableSTMUSCLE.picture_hashColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STMUSCLERowChangeEvent : global::System.EventArgs {

            private STMUSCLERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMUSCLERowChangeEvent(STMUSCLERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMUSCLERow Row {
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
        public partial class STSCHEMEDAYDataTable : global::System.Data.TypedTableBase<STSCHEMEDAYRow> {

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnprogram_sequence_no;

            private global::System.Data.DataColumn columnscheme_id;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEDAYRowChangeEventHandler STSCHEMEDAYRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEDAYRowChangeEventHandler STSCHEMEDAYRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEDAYRowChangeEventHandler STSCHEMEDAYRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEDAYRowChangeEventHandler STSCHEMEDAYRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEDAYDataTable() {
                this.TableName = "STSCHEMEDAY";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEDAYDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn program_sequence_noColumn {
                get {
                    return this.columnprogram_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn scheme_idColumn {
                get {
                    return this.columnscheme_id;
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
            public STSCHEMEDAYRow this[int index] {
                get {
                    return ((STSCHEMEDAYRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTSCHEMEDAYRow(STSCHEMEDAYRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEDAYRow FindByprogram_sequence_no(int program_sequence_no) {
                return ((STSCHEMEDAYRow)(this.Rows.Find(new object[] {
                            program_sequence_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STSCHEMEDAYDataTable cln = ((STSCHEMEDAYDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STSCHEMEDAYDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columndescription = base.Columns["description"];
                this.columnprogram_sequence_no = base.Columns["program_sequence_no"];
                this.columnscheme_id = base.Columns["scheme_id"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnprogram_sequence_no = new global::System.Data.DataColumn("program_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogram_sequence_no);
                this.columnscheme_id = new global::System.Data.DataColumn("scheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnscheme_id);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnprogram_sequence_no}, true));
                this.columnprogram_sequence_no.AutoIncrement = true;
                this.columnprogram_sequence_no.AutoIncrementSeed = -1;
                this.columnprogram_sequence_no.AutoIncrementStep = -1;
                this.columnprogram_sequence_no.AllowDBNull = false;
                this.columnprogram_sequence_no.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEDAYRow NewSTSCHEMEDAYRow() {
                return ((STSCHEMEDAYRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STSCHEMEDAYRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STSCHEMEDAYRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STSCHEMEDAYRowChanged != null)) {
                    this.STSCHEMEDAYRowChanged(this, new STSCHEMEDAYRowChangeEvent(((STSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STSCHEMEDAYRowChanging != null)) {
                    this.STSCHEMEDAYRowChanging(this, new STSCHEMEDAYRowChangeEvent(((STSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STSCHEMEDAYRowDeleted != null)) {
                    this.STSCHEMEDAYRowDeleted(this, new STSCHEMEDAYRowChangeEvent(((STSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STSCHEMEDAYRowDeleting != null)) {
                    this.STSCHEMEDAYRowDeleting(this, new STSCHEMEDAYRowChangeEvent(((STSCHEMEDAYRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTSCHEMEDAYRow(STSCHEMEDAYRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSCHEMEDAYRow : global::System.Data.DataRow {

            private STSCHEMEDAYDataTable tableSTSCHEMEDAY;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEDAYRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSCHEMEDAY = ((STSCHEMEDAYDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEDAY.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEDAY.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int program_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEDAY.program_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'program_sequence_no\' in table \'STSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEDAY.program_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int scheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEDAY.scheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'scheme_id\' in table \'STSCHEMEDAY\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEDAY.scheme_idColumn] = value;
                }
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STSCHEMEDAYRowChangeEvent : global::System.EventArgs {

            private STSCHEMEDAYRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEDAYRowChangeEvent(STSCHEMEDAYRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEDAYRow Row {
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
        public partial class STSCHEMEDataTable : global::System.Data.TypedTableBase<STSCHEMERow> {

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columnactive;

            private global::System.Data.DataColumn columnarchived;

            private global::System.Data.DataColumn columncreated_by;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnduration_minutes;

            private global::System.Data.DataColumn columnemp_id;

            private global::System.Data.DataColumn columnfavorite;

            private global::System.Data.DataColumn columngroup_id;

            private global::System.Data.DataColumn columnlast_modified_by;

            private global::System.Data.DataColumn columnlast_modified_on;

            private global::System.Data.DataColumn columnlevel;

            private global::System.Data.DataColumn columnlock_emp_id;

            private global::System.Data.DataColumn columnlock_expires_on;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnprogression;

            private global::System.Data.DataColumn columnscheme_id;

            private global::System.Data.DataColumn columntemplate_id;

            private global::System.Data.DataColumn columnversion;

            private global::System.Data.DataColumn columnweeks;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMERowChangeEventHandler STSCHEMERowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMERowChangeEventHandler STSCHEMERowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMERowChangeEventHandler STSCHEMERowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMERowChangeEventHandler STSCHEMERowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEDataTable() {
                this.TableName = "STSCHEME";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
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
            public global::System.Data.DataColumn archivedColumn {
                get {
                    return this.columnarchived;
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
            public global::System.Data.DataColumn duration_minutesColumn {
                get {
                    return this.columnduration_minutes;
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
            public global::System.Data.DataColumn favoriteColumn {
                get {
                    return this.columnfavorite;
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
            public global::System.Data.DataColumn last_modified_byColumn {
                get {
                    return this.columnlast_modified_by;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_modified_onColumn {
                get {
                    return this.columnlast_modified_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn levelColumn {
                get {
                    return this.columnlevel;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn lock_emp_idColumn {
                get {
                    return this.columnlock_emp_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn lock_expires_onColumn {
                get {
                    return this.columnlock_expires_on;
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
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn progressionColumn {
                get {
                    return this.columnprogression;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn scheme_idColumn {
                get {
                    return this.columnscheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn template_idColumn {
                get {
                    return this.columntemplate_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn versionColumn {
                get {
                    return this.columnversion;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weeksColumn {
                get {
                    return this.columnweeks;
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
            public STSCHEMERow this[int index] {
                get {
                    return ((STSCHEMERow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTSCHEMERow(STSCHEMERow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMERow FindByscheme_id(int scheme_id) {
                return ((STSCHEMERow)(this.Rows.Find(new object[] {
                            scheme_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STSCHEMEDataTable cln = ((STSCHEMEDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STSCHEMEDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columndescription = base.Columns["description"];
                this.columnactive = base.Columns["active"];
                this.columnarchived = base.Columns["archived"];
                this.columncreated_by = base.Columns["created_by"];
                this.columncreated_on = base.Columns["created_on"];
                this.columnduration_minutes = base.Columns["duration_minutes"];
                this.columnemp_id = base.Columns["emp_id"];
                this.columnfavorite = base.Columns["favorite"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnlast_modified_by = base.Columns["last_modified_by"];
                this.columnlast_modified_on = base.Columns["last_modified_on"];
                this.columnlevel = base.Columns["level"];
                this.columnlock_emp_id = base.Columns["lock_emp_id"];
                this.columnlock_expires_on = base.Columns["lock_expires_on"];
                this.columnnote = base.Columns["note"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnprogression = base.Columns["progression"];
                this.columnscheme_id = base.Columns["scheme_id"];
                this.columntemplate_id = base.Columns["template_id"];
                this.columnversion = base.Columns["version"];
                this.columnweeks = base.Columns["weeks"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columnactive = new global::System.Data.DataColumn("active", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactive);
                this.columnarchived = new global::System.Data.DataColumn("archived", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnarchived);
                this.columncreated_by = new global::System.Data.DataColumn("created_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_by);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnduration_minutes = new global::System.Data.DataColumn("duration_minutes", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration_minutes);
                this.columnemp_id = new global::System.Data.DataColumn("emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnemp_id);
                this.columnfavorite = new global::System.Data.DataColumn("favorite", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfavorite);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnlast_modified_by = new global::System.Data.DataColumn("last_modified_by", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified_by);
                this.columnlast_modified_on = new global::System.Data.DataColumn("last_modified_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified_on);
                this.columnlevel = new global::System.Data.DataColumn("level", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlevel);
                this.columnlock_emp_id = new global::System.Data.DataColumn("lock_emp_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlock_emp_id);
                this.columnlock_expires_on = new global::System.Data.DataColumn("lock_expires_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlock_expires_on);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnprogression = new global::System.Data.DataColumn("progression", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogression);
                this.columnscheme_id = new global::System.Data.DataColumn("scheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnscheme_id);
                this.columntemplate_id = new global::System.Data.DataColumn("template_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntemplate_id);
                this.columnversion = new global::System.Data.DataColumn("version", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnversion);
                this.columnweeks = new global::System.Data.DataColumn("weeks", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweeks);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnscheme_id}, true));
                this.columnscheme_id.AutoIncrement = true;
                this.columnscheme_id.AutoIncrementSeed = -1;
                this.columnscheme_id.AutoIncrementStep = -1;
                this.columnscheme_id.AllowDBNull = false;
                this.columnscheme_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMERow NewSTSCHEMERow() {
                return ((STSCHEMERow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STSCHEMERow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STSCHEMERow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STSCHEMERowChanged != null)) {
                    this.STSCHEMERowChanged(this, new STSCHEMERowChangeEvent(((STSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STSCHEMERowChanging != null)) {
                    this.STSCHEMERowChanging(this, new STSCHEMERowChangeEvent(((STSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STSCHEMERowDeleted != null)) {
                    this.STSCHEMERowDeleted(this, new STSCHEMERowChangeEvent(((STSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STSCHEMERowDeleting != null)) {
                    this.STSCHEMERowDeleting(this, new STSCHEMERowChangeEvent(((STSCHEMERow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTSCHEMERow(STSCHEMERow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSCHEMERow : global::System.Data.DataRow {

            private STSCHEMEDataTable tableSTSCHEME;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMERow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSCHEME = ((STSCHEMEDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEME.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool active {
                get {
                    try {
                        return ((bool)(this[this.tableSTSCHEME.activeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'active\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.activeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool archived {
                get {
                    try {
                        return ((bool)(this[this.tableSTSCHEME.archivedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'archived\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.archivedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEME.created_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_by\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.created_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTSCHEME.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int duration_minutes {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.duration_minutesColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'duration_minutes\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.duration_minutesColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'emp_id\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool favorite {
                get {
                    try {
                        return ((bool)(this[this.tableSTSCHEME.favoriteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'favorite\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.favoriteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'group_id\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string last_modified_by {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEME.last_modified_byColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_modified_by\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.last_modified_byColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_modified_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTSCHEME.last_modified_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_modified_on\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.last_modified_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int level {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.levelColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'level\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.levelColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int lock_emp_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.lock_emp_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'lock_emp_id\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.lock_emp_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime lock_expires_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTSCHEME.lock_expires_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'lock_expires_on\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.lock_expires_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEME.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string progression {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEME.progressionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'progression\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.progressionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int scheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.scheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'scheme_id\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.scheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int template_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.template_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'template_id\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.template_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int version {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.versionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'version\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.versionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int weeks {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEME.weeksColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weeks\' in table \'STSCHEME\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEME.weeksColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsarchivedNull() {
                return this.IsNull(this.tableSTSCHEME.archivedColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetarchivedNull() {
                this[this.tableSTSCHEME.archivedColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscreated_byNull() {
                return this.IsNull(this.tableSTSCHEME.created_byColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcreated_byNull() {
                this[this.tableSTSCHEME.created_byColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isduration_minutesNull() {
                return this.IsNull(this.tableSTSCHEME.duration_minutesColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setduration_minutesNull() {
                this[this.tableSTSCHEME.duration_minutesColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isemp_idNull() {
                return this.IsNull(this.tableSTSCHEME.emp_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setemp_idNull() {
                this[this.tableSTSCHEME.emp_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_modified_byNull() {
                return this.IsNull(this.tableSTSCHEME.last_modified_byColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_modified_byNull() {
                this[this.tableSTSCHEME.last_modified_byColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_modified_onNull() {
                return this.IsNull(this.tableSTSCHEME.last_modified_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_modified_onNull() {
                this[this.tableSTSCHEME.last_modified_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islock_emp_idNull() {
                return this.IsNull(this.tableSTSCHEME.lock_emp_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlock_emp_idNull() {
                this[this.tableSTSCHEME.lock_emp_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islock_expires_onNull() {
                return this.IsNull(this.tableSTSCHEME.lock_expires_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlock_expires_onNull() {
                this[this.tableSTSCHEME.lock_expires_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTSCHEME.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTSCHEME.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsprogressionNull() {
                return this.IsNull(this.tableSTSCHEME.progressionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetprogressionNull() {
                this[this.tableSTSCHEME.progressionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsversionNull() {
                return this.IsNull(this.tableSTSCHEME.versionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetversionNull() {
                this[this.tableSTSCHEME.versionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsweeksNull() {
                return this.IsNull(this.tableSTSCHEME.weeksColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetweeksNull() {
                this[this.tableSTSCHEME.weeksColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STSCHEMERowChangeEvent : global::System.EventArgs {

            private STSCHEMERow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMERowChangeEvent(STSCHEMERow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMERow Row {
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
        public partial class STSCHEMEGROUPDataTable : global::System.Data.TypedTableBase<STSCHEMEGROUPRow> {

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columngroup_id;

            private global::System.Data.DataColumn columnimage_url;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEGROUPRowChangeEventHandler STSCHEMEGROUPRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEGROUPRowChangeEventHandler STSCHEMEGROUPRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEGROUPRowChangeEventHandler STSCHEMEGROUPRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STSCHEMEGROUPRowChangeEventHandler STSCHEMEGROUPRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEGROUPDataTable() {
                this.TableName = "STSCHEMEGROUP";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEGROUPDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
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
            public global::System.Data.DataColumn image_urlColumn {
                get {
                    return this.columnimage_url;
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
            public STSCHEMEGROUPRow this[int index] {
                get {
                    return ((STSCHEMEGROUPRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTSCHEMEGROUPRow(STSCHEMEGROUPRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEGROUPRow FindBygroup_id(int group_id) {
                return ((STSCHEMEGROUPRow)(this.Rows.Find(new object[] {
                            group_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STSCHEMEGROUPDataTable cln = ((STSCHEMEGROUPDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STSCHEMEGROUPDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columndescription = base.Columns["description"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnimage_url = base.Columns["image_url"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnimage_url = new global::System.Data.DataColumn("image_url", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnimage_url);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columngroup_id}, true));
                this.columngroup_id.AutoIncrement = true;
                this.columngroup_id.AutoIncrementSeed = -1;
                this.columngroup_id.AutoIncrementStep = -1;
                this.columngroup_id.AllowDBNull = false;
                this.columngroup_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEGROUPRow NewSTSCHEMEGROUPRow() {
                return ((STSCHEMEGROUPRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STSCHEMEGROUPRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STSCHEMEGROUPRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STSCHEMEGROUPRowChanged != null)) {
                    this.STSCHEMEGROUPRowChanged(this, new STSCHEMEGROUPRowChangeEvent(((STSCHEMEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STSCHEMEGROUPRowChanging != null)) {
                    this.STSCHEMEGROUPRowChanging(this, new STSCHEMEGROUPRowChangeEvent(((STSCHEMEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STSCHEMEGROUPRowDeleted != null)) {
                    this.STSCHEMEGROUPRowDeleted(this, new STSCHEMEGROUPRowChangeEvent(((STSCHEMEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STSCHEMEGROUPRowDeleting != null)) {
                    this.STSCHEMEGROUPRowDeleting(this, new STSCHEMEGROUPRowChangeEvent(((STSCHEMEGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTSCHEMEGROUPRow(STSCHEMEGROUPRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STSCHEMEGROUPRow : global::System.Data.DataRow {

            private STSCHEMEGROUPDataTable tableSTSCHEMEGROUP;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSCHEMEGROUPRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTSCHEMEGROUP = ((STSCHEMEGROUPDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEGROUP.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STSCHEMEGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEGROUP.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTSCHEMEGROUP.group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'group_id\' in table \'STSCHEMEGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEGROUP.group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string image_url {
                get {
                    try {
                        return ((string)(this[this.tableSTSCHEMEGROUP.image_urlColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'image_url\' in table \'STSCHEMEGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSCHEMEGROUP.image_urlColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isimage_urlNull() {
                return this.IsNull(this.tableSTSCHEMEGROUP.image_urlColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setimage_urlNull() {
                this[this.tableSTSCHEMEGROUP.image_urlColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STSCHEMEGROUPRowChangeEvent : global::System.EventArgs {

            private STSCHEMEGROUPRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEGROUPRowChangeEvent(STSCHEMEGROUPRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STSCHEMEGROUPRow Row {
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
        public partial class STWORKOUTSESSIONDataTable : global::System.Data.TypedTableBase<STWORKOUTSESSIONRow> {

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnday_description;

            private global::System.Data.DataColumn columnduration_sec;

            private global::System.Data.DataColumn columnended_on;

            private global::System.Data.DataColumn columnexercises_planned;

            private global::System.Data.DataColumn columnidempotency_key;

            private global::System.Data.DataColumn columnmember_id;

            private global::System.Data.DataColumn columnmemberscheme_id;

            private global::System.Data.DataColumn columnnote;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnprogram_sequence_no;

            private global::System.Data.DataColumn columnrpe;

            private global::System.Data.DataColumn columnscheme_description;

            private global::System.Data.DataColumn columnsession_id;

            private global::System.Data.DataColumn columnsets_done;

            private global::System.Data.DataColumn columnsets_planned;

            private global::System.Data.DataColumn columnstarted_on;

            private global::System.Data.DataColumn columnstatus;

            private global::System.Data.DataColumn columntotal_reps;

            private global::System.Data.DataColumn columntotal_volume;

            private global::System.Data.DataColumn columnmember_scheme_id;

            private global::System.Data.DataColumn columnsince;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONRowChangeEventHandler STWORKOUTSESSIONRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONRowChangeEventHandler STWORKOUTSESSIONRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONRowChangeEventHandler STWORKOUTSESSIONRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONRowChangeEventHandler STWORKOUTSESSIONRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONDataTable() {
                this.TableName = "STWORKOUTSESSION";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STWORKOUTSESSIONDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn created_onColumn {
                get {
                    return this.columncreated_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn day_descriptionColumn {
                get {
                    return this.columnday_description;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn duration_secColumn {
                get {
                    return this.columnduration_sec;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn ended_onColumn {
                get {
                    return this.columnended_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercises_plannedColumn {
                get {
                    return this.columnexercises_planned;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn idempotency_keyColumn {
                get {
                    return this.columnidempotency_key;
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
            public global::System.Data.DataColumn memberscheme_idColumn {
                get {
                    return this.columnmemberscheme_id;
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
            public global::System.Data.DataColumn owner_idColumn {
                get {
                    return this.columnowner_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn program_sequence_noColumn {
                get {
                    return this.columnprogram_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn rpeColumn {
                get {
                    return this.columnrpe;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn scheme_descriptionColumn {
                get {
                    return this.columnscheme_description;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn session_idColumn {
                get {
                    return this.columnsession_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_doneColumn {
                get {
                    return this.columnsets_done;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sets_plannedColumn {
                get {
                    return this.columnsets_planned;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn started_onColumn {
                get {
                    return this.columnstarted_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn statusColumn {
                get {
                    return this.columnstatus;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn total_repsColumn {
                get {
                    return this.columntotal_reps;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn total_volumeColumn {
                get {
                    return this.columntotal_volume;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn member_scheme_idColumn {
                get {
                    return this.columnmember_scheme_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn sinceColumn {
                get {
                    return this.columnsince;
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
            public STWORKOUTSESSIONRow this[int index] {
                get {
                    return ((STWORKOUTSESSIONRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTWORKOUTSESSIONRow(STWORKOUTSESSIONRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONRow FindBysession_id(int session_id) {
                return ((STWORKOUTSESSIONRow)(this.Rows.Find(new object[] {
                            session_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STWORKOUTSESSIONDataTable cln = ((STWORKOUTSESSIONDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STWORKOUTSESSIONDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columncreated_on = base.Columns["created_on"];
                this.columnday_description = base.Columns["day_description"];
                this.columnduration_sec = base.Columns["duration_sec"];
                this.columnended_on = base.Columns["ended_on"];
                this.columnexercises_planned = base.Columns["exercises_planned"];
                this.columnidempotency_key = base.Columns["idempotency_key"];
                this.columnmember_id = base.Columns["member_id"];
                this.columnmemberscheme_id = base.Columns["memberscheme_id"];
                this.columnnote = base.Columns["note"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnprogram_sequence_no = base.Columns["program_sequence_no"];
                this.columnrpe = base.Columns["rpe"];
                this.columnscheme_description = base.Columns["scheme_description"];
                this.columnsession_id = base.Columns["session_id"];
                this.columnsets_done = base.Columns["sets_done"];
                this.columnsets_planned = base.Columns["sets_planned"];
                this.columnstarted_on = base.Columns["started_on"];
                this.columnstatus = base.Columns["status"];
                this.columntotal_reps = base.Columns["total_reps"];
                this.columntotal_volume = base.Columns["total_volume"];
                this.columnmember_scheme_id = base.Columns["member_scheme_id"];
                this.columnsince = base.Columns["since"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnday_description = new global::System.Data.DataColumn("day_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnday_description);
                this.columnduration_sec = new global::System.Data.DataColumn("duration_sec", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnduration_sec);
                this.columnended_on = new global::System.Data.DataColumn("ended_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnended_on);
                this.columnexercises_planned = new global::System.Data.DataColumn("exercises_planned", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercises_planned);
                this.columnidempotency_key = new global::System.Data.DataColumn("idempotency_key", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnidempotency_key);
                this.columnmember_id = new global::System.Data.DataColumn("member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_id);
                this.columnmemberscheme_id = new global::System.Data.DataColumn("memberscheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmemberscheme_id);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnprogram_sequence_no = new global::System.Data.DataColumn("program_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprogram_sequence_no);
                this.columnrpe = new global::System.Data.DataColumn("rpe", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrpe);
                this.columnscheme_description = new global::System.Data.DataColumn("scheme_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnscheme_description);
                this.columnsession_id = new global::System.Data.DataColumn("session_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsession_id);
                this.columnsets_done = new global::System.Data.DataColumn("sets_done", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_done);
                this.columnsets_planned = new global::System.Data.DataColumn("sets_planned", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsets_planned);
                this.columnstarted_on = new global::System.Data.DataColumn("started_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstarted_on);
                this.columnstatus = new global::System.Data.DataColumn("status", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnstatus);
                this.columntotal_reps = new global::System.Data.DataColumn("total_reps", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntotal_reps);
                this.columntotal_volume = new global::System.Data.DataColumn("total_volume", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntotal_volume);
                this.columnmember_scheme_id = new global::System.Data.DataColumn("member_scheme_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_scheme_id);
                this.columnsince = new global::System.Data.DataColumn("since", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsince);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnsession_id}, true));
                this.columnsession_id.AutoIncrement = true;
                this.columnsession_id.AutoIncrementSeed = -1;
                this.columnsession_id.AutoIncrementStep = -1;
                this.columnsession_id.AllowDBNull = false;
                this.columnsession_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONRow NewSTWORKOUTSESSIONRow() {
                return ((STWORKOUTSESSIONRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STWORKOUTSESSIONRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STWORKOUTSESSIONRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STWORKOUTSESSIONRowChanged != null)) {
                    this.STWORKOUTSESSIONRowChanged(this, new STWORKOUTSESSIONRowChangeEvent(((STWORKOUTSESSIONRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STWORKOUTSESSIONRowChanging != null)) {
                    this.STWORKOUTSESSIONRowChanging(this, new STWORKOUTSESSIONRowChangeEvent(((STWORKOUTSESSIONRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STWORKOUTSESSIONRowDeleted != null)) {
                    this.STWORKOUTSESSIONRowDeleted(this, new STWORKOUTSESSIONRowChangeEvent(((STWORKOUTSESSIONRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STWORKOUTSESSIONRowDeleting != null)) {
                    this.STWORKOUTSESSIONRowDeleting(this, new STWORKOUTSESSIONRowChangeEvent(((STWORKOUTSESSIONRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTWORKOUTSESSIONRow(STWORKOUTSESSIONRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STWORKOUTSESSIONRow : global::System.Data.DataRow {

            private STWORKOUTSESSIONDataTable tableSTWORKOUTSESSION;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STWORKOUTSESSIONRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTWORKOUTSESSION = ((STWORKOUTSESSIONDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTWORKOUTSESSION.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string day_description {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSION.day_descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'day_description\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.day_descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int duration_sec {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.duration_secColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'duration_sec\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.duration_secColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime ended_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTWORKOUTSESSION.ended_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'ended_on\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.ended_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercises_planned {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.exercises_plannedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercises_planned\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.exercises_plannedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string idempotency_key {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSION.idempotency_keyColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'idempotency_key\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.idempotency_keyColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.member_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'member_id\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.member_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int memberscheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.memberscheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'memberscheme_id\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.memberscheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSION.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int program_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.program_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'program_sequence_no\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.program_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int rpe {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.rpeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'rpe\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.rpeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string scheme_description {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSION.scheme_descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'scheme_description\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.scheme_descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int session_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.session_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'session_id\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.session_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_done {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.sets_doneColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_done\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.sets_doneColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sets_planned {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.sets_plannedColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'sets_planned\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.sets_plannedColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime started_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTWORKOUTSESSION.started_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'started_on\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.started_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string status {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSION.statusColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'status\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.statusColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int total_reps {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.total_repsColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'total_reps\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.total_repsColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal total_volume {
                get {
                    try {
                        return ((decimal)(this[this.tableSTWORKOUTSESSION.total_volumeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'total_volume\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.total_volumeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_scheme_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSION.member_scheme_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'member_scheme_id\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.member_scheme_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime since {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTWORKOUTSESSION.sinceColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'since\' in table \'STWORKOUTSESSION\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSION.sinceColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isday_descriptionNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.day_descriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setday_descriptionNull() {
                this[this.tableSTWORKOUTSESSION.day_descriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isduration_secNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.duration_secColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setduration_secNull() {
                this[this.tableSTWORKOUTSESSION.duration_secColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isended_onNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.ended_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setended_onNull() {
                this[this.tableSTWORKOUTSESSION.ended_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isidempotency_keyNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.idempotency_keyColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setidempotency_keyNull() {
                this[this.tableSTWORKOUTSESSION.idempotency_keyColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ismemberscheme_idNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.memberscheme_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setmemberscheme_idNull() {
                this[this.tableSTWORKOUTSESSION.memberscheme_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTWORKOUTSESSION.noteColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsrpeNull() {
                return this.IsNull(this.tableSTWORKOUTSESSION.rpeColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetrpeNull() {
                this[this.tableSTWORKOUTSESSION.rpeColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STWORKOUTSESSIONRowChangeEvent : global::System.EventArgs {

            private STWORKOUTSESSIONRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONRowChangeEvent(STWORKOUTSESSIONRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONRow Row {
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
        public partial class STWORKOUTSESSIONSETDataTable : global::System.Data.TypedTableBase<STWORKOUTSESSIONSETRow> {

            private global::System.Data.DataColumn columnactual_number;

            private global::System.Data.DataColumn columnactual_weight;

            private global::System.Data.DataColumn columncompleted_on;

            private global::System.Data.DataColumn columndone;

            private global::System.Data.DataColumn columnexercise_description;

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnexercise_sequence_no;

            private global::System.Data.DataColumn columnplanned_number;

            private global::System.Data.DataColumn columnplanned_repeat;

            private global::System.Data.DataColumn columnplanned_rest_sec;

            private global::System.Data.DataColumn columnplanned_type;

            private global::System.Data.DataColumn columnplanned_weight;

            private global::System.Data.DataColumn columnrep_unit;

            private global::System.Data.DataColumn columnsession_id;

            private global::System.Data.DataColumn columnset_no;

            private global::System.Data.DataColumn columnsuperset;

            private global::System.Data.DataColumn columnweight_unit;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONSETRowChangeEventHandler STWORKOUTSESSIONSETRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONSETRowChangeEventHandler STWORKOUTSESSIONSETRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONSETRowChangeEventHandler STWORKOUTSESSIONSETRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STWORKOUTSESSIONSETRowChangeEventHandler STWORKOUTSESSIONSETRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONSETDataTable() {
                this.TableName = "STWORKOUTSESSIONSET";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STWORKOUTSESSIONSETDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn actual_numberColumn {
                get {
                    return this.columnactual_number;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn actual_weightColumn {
                get {
                    return this.columnactual_weight;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn completed_onColumn {
                get {
                    return this.columncompleted_on;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn doneColumn {
                get {
                    return this.columndone;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_descriptionColumn {
                get {
                    return this.columnexercise_description;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_sequence_noColumn {
                get {
                    return this.columnexercise_sequence_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn planned_numberColumn {
                get {
                    return this.columnplanned_number;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn planned_repeatColumn {
                get {
                    return this.columnplanned_repeat;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn planned_rest_secColumn {
                get {
                    return this.columnplanned_rest_sec;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn planned_typeColumn {
                get {
                    return this.columnplanned_type;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn planned_weightColumn {
                get {
                    return this.columnplanned_weight;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn rep_unitColumn {
                get {
                    return this.columnrep_unit;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn session_idColumn {
                get {
                    return this.columnsession_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn set_noColumn {
                get {
                    return this.columnset_no;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn supersetColumn {
                get {
                    return this.columnsuperset;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn weight_unitColumn {
                get {
                    return this.columnweight_unit;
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
            public STWORKOUTSESSIONSETRow this[int index] {
                get {
                    return ((STWORKOUTSESSIONSETRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTWORKOUTSESSIONSETRow(STWORKOUTSESSIONSETRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONSETRow FindBysession_idexercise_sequence_noset_no(int session_id, int exercise_sequence_no, int set_no) {
                return ((STWORKOUTSESSIONSETRow)(this.Rows.Find(new object[] {
                            session_id,
                            exercise_sequence_no,
                            set_no})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STWORKOUTSESSIONSETDataTable cln = ((STWORKOUTSESSIONSETDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STWORKOUTSESSIONSETDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnactual_number = base.Columns["actual_number"];
                this.columnactual_weight = base.Columns["actual_weight"];
                this.columncompleted_on = base.Columns["completed_on"];
                this.columndone = base.Columns["done"];
                this.columnexercise_description = base.Columns["exercise_description"];
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnexercise_sequence_no = base.Columns["exercise_sequence_no"];
                this.columnplanned_number = base.Columns["planned_number"];
                this.columnplanned_repeat = base.Columns["planned_repeat"];
                this.columnplanned_rest_sec = base.Columns["planned_rest_sec"];
                this.columnplanned_type = base.Columns["planned_type"];
                this.columnplanned_weight = base.Columns["planned_weight"];
                this.columnrep_unit = base.Columns["rep_unit"];
                this.columnsession_id = base.Columns["session_id"];
                this.columnset_no = base.Columns["set_no"];
                this.columnsuperset = base.Columns["superset"];
                this.columnweight_unit = base.Columns["weight_unit"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnactual_number = new global::System.Data.DataColumn("actual_number", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactual_number);
                this.columnactual_weight = new global::System.Data.DataColumn("actual_weight", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnactual_weight);
                this.columncompleted_on = new global::System.Data.DataColumn("completed_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncompleted_on);
                this.columndone = new global::System.Data.DataColumn("done", typeof(bool), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndone);
                this.columnexercise_description = new global::System.Data.DataColumn("exercise_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_description);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnexercise_sequence_no = new global::System.Data.DataColumn("exercise_sequence_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_sequence_no);
                this.columnplanned_number = new global::System.Data.DataColumn("planned_number", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnplanned_number);
                this.columnplanned_repeat = new global::System.Data.DataColumn("planned_repeat", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnplanned_repeat);
                this.columnplanned_rest_sec = new global::System.Data.DataColumn("planned_rest_sec", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnplanned_rest_sec);
                this.columnplanned_type = new global::System.Data.DataColumn("planned_type", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnplanned_type);
                this.columnplanned_weight = new global::System.Data.DataColumn("planned_weight", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnplanned_weight);
                this.columnrep_unit = new global::System.Data.DataColumn("rep_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrep_unit);
                this.columnsession_id = new global::System.Data.DataColumn("session_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsession_id);
                this.columnset_no = new global::System.Data.DataColumn("set_no", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnset_no);
                this.columnsuperset = new global::System.Data.DataColumn("superset", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsuperset);
                this.columnweight_unit = new global::System.Data.DataColumn("weight_unit", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnweight_unit);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnsession_id,
                            this.columnexercise_sequence_no,
                            this.columnset_no}, true));
                this.columnsession_id.AllowDBNull = false;
                this.columnexercise_sequence_no.AllowDBNull = false;
                this.columnset_no.AllowDBNull = false;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONSETRow NewSTWORKOUTSESSIONSETRow() {
                return ((STWORKOUTSESSIONSETRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STWORKOUTSESSIONSETRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STWORKOUTSESSIONSETRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STWORKOUTSESSIONSETRowChanged != null)) {
                    this.STWORKOUTSESSIONSETRowChanged(this, new STWORKOUTSESSIONSETRowChangeEvent(((STWORKOUTSESSIONSETRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STWORKOUTSESSIONSETRowChanging != null)) {
                    this.STWORKOUTSESSIONSETRowChanging(this, new STWORKOUTSESSIONSETRowChangeEvent(((STWORKOUTSESSIONSETRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STWORKOUTSESSIONSETRowDeleted != null)) {
                    this.STWORKOUTSESSIONSETRowDeleted(this, new STWORKOUTSESSIONSETRowChangeEvent(((STWORKOUTSESSIONSETRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STWORKOUTSESSIONSETRowDeleting != null)) {
                    this.STWORKOUTSESSIONSETRowDeleting(this, new STWORKOUTSESSIONSETRowChangeEvent(((STWORKOUTSESSIONSETRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTWORKOUTSESSIONSETRow(STWORKOUTSESSIONSETRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STWORKOUTSESSIONSETRow : global::System.Data.DataRow {

            private STWORKOUTSESSIONSETDataTable tableSTWORKOUTSESSIONSET;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STWORKOUTSESSIONSETRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTWORKOUTSESSIONSET = ((STWORKOUTSESSIONSETDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal actual_number {
                get {
                    try {
                        return ((decimal)(this[this.tableSTWORKOUTSESSIONSET.actual_numberColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'actual_number\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.actual_numberColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal actual_weight {
                get {
                    try {
                        return ((decimal)(this[this.tableSTWORKOUTSESSIONSET.actual_weightColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'actual_weight\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.actual_weightColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime completed_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTWORKOUTSESSIONSET.completed_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'completed_on\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.completed_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool done {
                get {
                    try {
                        return ((bool)(this[this.tableSTWORKOUTSESSIONSET.doneColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'done\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.doneColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string exercise_description {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSIONSET.exercise_descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_description\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.exercise_descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_sequence_no {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.exercise_sequence_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_sequence_no\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.exercise_sequence_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string planned_number {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSIONSET.planned_numberColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'planned_number\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.planned_numberColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int planned_repeat {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.planned_repeatColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'planned_repeat\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.planned_repeatColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int planned_rest_sec {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.planned_rest_secColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'planned_rest_sec\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.planned_rest_secColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string planned_type {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSIONSET.planned_typeColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'planned_type\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.planned_typeColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal planned_weight {
                get {
                    try {
                        return ((decimal)(this[this.tableSTWORKOUTSESSIONSET.planned_weightColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'planned_weight\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.planned_weightColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string rep_unit {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSIONSET.rep_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'rep_unit\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.rep_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int session_id {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.session_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'session_id\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.session_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int set_no {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.set_noColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'set_no\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.set_noColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int superset {
                get {
                    try {
                        return ((int)(this[this.tableSTWORKOUTSESSIONSET.supersetColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'superset\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.supersetColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string weight_unit {
                get {
                    try {
                        return ((string)(this[this.tableSTWORKOUTSESSIONSET.weight_unitColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'weight_unit\' in table \'STWORKOUTSESSIONSET\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTWORKOUTSESSIONSET.weight_unitColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isactual_numberNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.actual_numberColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setactual_numberNull() {
                this[this.tableSTWORKOUTSESSIONSET.actual_numberColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isactual_weightNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.actual_weightColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setactual_weightNull() {
                this[this.tableSTWORKOUTSESSIONSET.actual_weightColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Iscompleted_onNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.completed_onColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setcompleted_onNull() {
                this[this.tableSTWORKOUTSESSIONSET.completed_onColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isexercise_idNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.exercise_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setexercise_idNull() {
                this[this.tableSTWORKOUTSESSIONSET.exercise_idColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isplanned_numberNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.planned_numberColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setplanned_numberNull() {
                this[this.tableSTWORKOUTSESSIONSET.planned_numberColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isplanned_rest_secNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.planned_rest_secColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setplanned_rest_secNull() {
                this[this.tableSTWORKOUTSESSIONSET.planned_rest_secColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isplanned_weightNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.planned_weightColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setplanned_weightNull() {
                this[this.tableSTWORKOUTSESSIONSET.planned_weightColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IssupersetNull() {
                return this.IsNull(this.tableSTWORKOUTSESSIONSET.supersetColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetsupersetNull() {
                this[this.tableSTWORKOUTSESSIONSET.supersetColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STWORKOUTSESSIONSETRowChangeEvent : global::System.EventArgs {

            private STWORKOUTSESSIONSETRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONSETRowChangeEvent(STWORKOUTSESSIONSETRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STWORKOUTSESSIONSETRow Row {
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
        public partial class STGROUPDataTable : global::System.Data.TypedTableBase<STGROUPRow> {

            private global::System.Data.DataColumn columndescription;

            private global::System.Data.DataColumn columngroup_id;

            private global::System.Data.DataColumn columnlong_description;

            private global::System.Data.DataColumn columnnote;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STGROUPRowChangeEventHandler STGROUPRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STGROUPRowChangeEventHandler STGROUPRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STGROUPRowChangeEventHandler STGROUPRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STGROUPRowChangeEventHandler STGROUPRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STGROUPDataTable() {
                this.TableName = "STGROUP";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STGROUPDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn descriptionColumn {
                get {
                    return this.columndescription;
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
            public global::System.Data.DataColumn long_descriptionColumn {
                get {
                    return this.columnlong_description;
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
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STGROUPRow this[int index] {
                get {
                    return ((STGROUPRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTGROUPRow(STGROUPRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STGROUPRow FindBygroup_id(int group_id) {
                return ((STGROUPRow)(this.Rows.Find(new object[] {
                            group_id})));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STGROUPDataTable cln = ((STGROUPDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STGROUPDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columndescription = base.Columns["description"];
                this.columngroup_id = base.Columns["group_id"];
                this.columnlong_description = base.Columns["long_description"];
                this.columnnote = base.Columns["note"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columndescription = new global::System.Data.DataColumn("description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndescription);
                this.columngroup_id = new global::System.Data.DataColumn("group_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columngroup_id);
                this.columnlong_description = new global::System.Data.DataColumn("long_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlong_description);
                this.columnnote = new global::System.Data.DataColumn("note", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnnote);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columngroup_id}, true));
                this.columngroup_id.AutoIncrement = true;
                this.columngroup_id.AutoIncrementSeed = -1;
                this.columngroup_id.AutoIncrementStep = -1;
                this.columngroup_id.AllowDBNull = false;
                this.columngroup_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STGROUPRow NewSTGROUPRow() {
                return ((STGROUPRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STGROUPRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STGROUPRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STGROUPRowChanged != null)) {
                    this.STGROUPRowChanged(this, new STGROUPRowChangeEvent(((STGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STGROUPRowChanging != null)) {
                    this.STGROUPRowChanging(this, new STGROUPRowChangeEvent(((STGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STGROUPRowDeleted != null)) {
                    this.STGROUPRowDeleted(this, new STGROUPRowChangeEvent(((STGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STGROUPRowDeleting != null)) {
                    this.STGROUPRowDeleting(this, new STGROUPRowChangeEvent(((STGROUPRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTGROUPRow(STGROUPRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STGROUPRow : global::System.Data.DataRow {

            private STGROUPDataTable tableSTGROUP;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STGROUPRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTGROUP = ((STGROUPDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    try {
                        return ((string)(this[this.tableSTGROUP.descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'description\' in table \'STGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTGROUP.descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int group_id {
                get {
                    try {
                        return ((int)(this[this.tableSTGROUP.group_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'group_id\' in table \'STGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTGROUP.group_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string long_description {
                get {
                    try {
                        return ((string)(this[this.tableSTGROUP.long_descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'long_description\' in table \'STGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTGROUP.long_descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    try {
                        return ((string)(this[this.tableSTGROUP.noteColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'note\' in table \'STGROUP\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTGROUP.noteColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islong_descriptionNull() {
                return this.IsNull(this.tableSTGROUP.long_descriptionColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlong_descriptionNull() {
                this[this.tableSTGROUP.long_descriptionColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnoteNull() {
                return this.IsNull(this.tableSTGROUP.noteColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnoteNull() {
                this[this.tableSTGROUP.noteColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STGROUPRowChangeEvent : global::System.EventArgs {

            private STGROUPRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STGROUPRowChangeEvent(STGROUPRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STGROUPRow Row {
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
        public partial class STMEMBERRECORDDataTable : global::System.Data.TypedTableBase<STMEMBERRECORDRow> {

            private global::System.Data.DataColumn columnachieved_on;

            private global::System.Data.DataColumn columncreated_on;

            private global::System.Data.DataColumn columnexercise_description;

            private global::System.Data.DataColumn columnexercise_id;

            private global::System.Data.DataColumn columnlast_modified_on;

            private global::System.Data.DataColumn columnmember_id;

            private global::System.Data.DataColumn columnmetric;

            private global::System.Data.DataColumn columnowner_id;

            private global::System.Data.DataColumn columnprevious_value;

            private global::System.Data.DataColumn columnrecord_id;

            private global::System.Data.DataColumn columnsession_id;

            private global::System.Data.DataColumn columnvalue;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERRECORDRowChangeEventHandler STMEMBERRECORDRowChanging;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERRECORDRowChangeEventHandler STMEMBERRECORDRowChanged;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERRECORDRowChangeEventHandler STMEMBERRECORDRowDeleting;

            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event STMEMBERRECORDRowChangeEventHandler STMEMBERRECORDRowDeleted;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERRECORDDataTable() {
                this.TableName = "STMEMBERRECORD";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERRECORDDataTable(global::System.Data.DataTable table) {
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
            public global::System.Data.DataColumn achieved_onColumn {
                get {
                    return this.columnachieved_on;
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
            public global::System.Data.DataColumn exercise_descriptionColumn {
                get {
                    return this.columnexercise_description;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn exercise_idColumn {
                get {
                    return this.columnexercise_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn last_modified_onColumn {
                get {
                    return this.columnlast_modified_on;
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
            public global::System.Data.DataColumn metricColumn {
                get {
                    return this.columnmetric;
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
            public global::System.Data.DataColumn previous_valueColumn {
                get {
                    return this.columnprevious_value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn record_idColumn {
                get {
                    return this.columnrecord_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn session_idColumn {
                get {
                    return this.columnsession_id;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn valueColumn {
                get {
                    return this.columnvalue;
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
            public STMEMBERRECORDRow this[int index] {
                get {
                    return ((STMEMBERRECORDRow)(this.Rows[index]));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddSTMEMBERRECORDRow(STMEMBERRECORDRow row) {
                this.Rows.Add(row);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                STMEMBERRECORDDataTable cln = ((STMEMBERRECORDDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new STMEMBERRECORDDataTable();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnachieved_on = base.Columns["achieved_on"];
                this.columncreated_on = base.Columns["created_on"];
                this.columnexercise_description = base.Columns["exercise_description"];
                this.columnexercise_id = base.Columns["exercise_id"];
                this.columnlast_modified_on = base.Columns["last_modified_on"];
                this.columnmember_id = base.Columns["member_id"];
                this.columnmetric = base.Columns["metric"];
                this.columnowner_id = base.Columns["owner_id"];
                this.columnprevious_value = base.Columns["previous_value"];
                this.columnrecord_id = base.Columns["record_id"];
                this.columnsession_id = base.Columns["session_id"];
                this.columnvalue = base.Columns["value"];
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            private void InitClass() {
                this.columnachieved_on = new global::System.Data.DataColumn("achieved_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnachieved_on);
                this.columncreated_on = new global::System.Data.DataColumn("created_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columncreated_on);
                this.columnexercise_description = new global::System.Data.DataColumn("exercise_description", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_description);
                this.columnexercise_id = new global::System.Data.DataColumn("exercise_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnexercise_id);
                this.columnlast_modified_on = new global::System.Data.DataColumn("last_modified_on", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnlast_modified_on);
                this.columnmember_id = new global::System.Data.DataColumn("member_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmember_id);
                this.columnmetric = new global::System.Data.DataColumn("metric", typeof(string), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnmetric);
                this.columnowner_id = new global::System.Data.DataColumn("owner_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnowner_id);
                this.columnprevious_value = new global::System.Data.DataColumn("previous_value", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnprevious_value);
                this.columnrecord_id = new global::System.Data.DataColumn("record_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnrecord_id);
                this.columnsession_id = new global::System.Data.DataColumn("session_id", typeof(int), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnsession_id);
                this.columnvalue = new global::System.Data.DataColumn("value", typeof(decimal), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalue);
                this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                            this.columnrecord_id}, true));
                this.columnrecord_id.AutoIncrement = true;
                this.columnrecord_id.AutoIncrementSeed = -1;
                this.columnrecord_id.AutoIncrementStep = -1;
                this.columnrecord_id.AllowDBNull = false;
                this.columnrecord_id.Unique = true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERRECORDRow NewSTMEMBERRECORDRow() {
                return ((STMEMBERRECORDRow)(this.NewRow()));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new STMEMBERRECORDRow(builder);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Type GetRowType() {
                return typeof(STMEMBERRECORDRow);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.STMEMBERRECORDRowChanged != null)) {
                    this.STMEMBERRECORDRowChanged(this, new STMEMBERRECORDRowChangeEvent(((STMEMBERRECORDRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.STMEMBERRECORDRowChanging != null)) {
                    this.STMEMBERRECORDRowChanging(this, new STMEMBERRECORDRowChangeEvent(((STMEMBERRECORDRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.STMEMBERRECORDRowDeleted != null)) {
                    this.STMEMBERRECORDRowDeleted(this, new STMEMBERRECORDRowChangeEvent(((STMEMBERRECORDRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override void OnRowDeleting(global::System.Data.DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.STMEMBERRECORDRowDeleting != null)) {
                    this.STMEMBERRECORDRowDeleting(this, new STMEMBERRECORDRowChangeEvent(((STMEMBERRECORDRow)(e.Row)), e.Action));
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void RemoveSTMEMBERRECORDRow(STMEMBERRECORDRow row) {
                this.Rows.Remove(row);
            }

        }

        /// <summary>
        ///Represents strongly named DataRow class.
        ///</summary>
        public partial class STMEMBERRECORDRow : global::System.Data.DataRow {

            private STMEMBERRECORDDataTable tableSTMEMBERRECORD;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERRECORDRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableSTMEMBERRECORD = ((STMEMBERRECORDDataTable)(this.Table));
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime achieved_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERRECORD.achieved_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'achieved_on\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.achieved_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERRECORD.created_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'created_on\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.created_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string exercise_description {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERRECORD.exercise_descriptionColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_description\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.exercise_descriptionColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int exercise_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERRECORD.exercise_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'exercise_id\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.exercise_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_modified_on {
                get {
                    try {
                        return ((System.DateTime)(this[this.tableSTMEMBERRECORD.last_modified_onColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'last_modified_on\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.last_modified_onColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERRECORD.member_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'member_id\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.member_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string metric {
                get {
                    try {
                        return ((string)(this[this.tableSTMEMBERRECORD.metricColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'metric\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.metricColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERRECORD.owner_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'owner_id\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.owner_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal previous_value {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERRECORD.previous_valueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'previous_value\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.previous_valueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int record_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERRECORD.record_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'record_id\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.record_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int session_id {
                get {
                    try {
                        return ((int)(this[this.tableSTMEMBERRECORD.session_idColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'session_id\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.session_idColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal @value {
                get {
                    try {
                        return ((decimal)(this[this.tableSTMEMBERRECORD.valueColumn]));
                    }
                    catch (global::System.InvalidCastException e) {
                        throw new global::System.Data.StrongTypingException("The value for column \'value\' in table \'STMEMBERRECORD\' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERRECORD.valueColumn] = value;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isprevious_valueNull() {
                return this.IsNull(this.tableSTMEMBERRECORD.previous_valueColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setprevious_valueNull() {
                this[this.tableSTMEMBERRECORD.previous_valueColumn] = global::System.Convert.DBNull;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Issession_idNull() {
                return this.IsNull(this.tableSTMEMBERRECORD.session_idColumn);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setsession_idNull() {
                this[this.tableSTMEMBERRECORD.session_idColumn] = global::System.Convert.DBNull;
            }

        }

        /// <summary>
        ///Row event argument class
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public class STMEMBERRECORDRowChangeEvent : global::System.EventArgs {

            private STMEMBERRECORDRow eventRow;

            private global::System.Data.DataRowAction eventAction;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERRECORDRowChangeEvent(STMEMBERRECORDRow row, global::System.Data.DataRowAction action) {
                this.eventRow = row;
                this.eventAction = action;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public STMEMBERRECORDRow Row {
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
