#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DLGeneral")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DLGeneral : global::System.Data.DataSet {
        
        private STLAYOUTDataTable tableSTLAYOUT;
        
        private STLOGGINGDataTable tableSTLOGGING;
        
        private STPARAMETERDataTable tableSTPARAMETER;
        
        private STPAYDataTable tableSTPAY;
        
        private STCLIENTDISPLAYDataTable tableSTCLIENTDISPLAY;
        
        private STDBPROFILEDataTable tableSTDBPROFILE;
        
        private STGUILANGDataTable tableSTGUILANG;
        
        private STGUIRESOURCESDataTable tableSTGUIRESOURCES;
        
        private STEMAILDataTable tableSTEMAIL;
        
        private STEMAILLANGDataTable tableSTEMAILLANG;
        
        private databasesDataTable tabledatabases;
        
        private STMEMBERQUICKPICKDataTable tableSTMEMBERQUICKPICK;
        
        private STTRENDSDataTable tableSTTRENDS;
        
        private STSERVICELOGGINGDataTable tableSTSERVICELOGGING;
        
        private STREPORTDataTable tableSTREPORT;
        
        private STREPORTACCESSDataTable tableSTREPORTACCESS;
        
        private STDOCUMENTDataTable tableSTDOCUMENT;
        
        private STCITYDataTable tableSTCITY;
        
        private STPARAMETERHISTORYDataTable tableSTPARAMETERHISTORY;
        
        private STCHANGELOGDataTable tableSTCHANGELOG;
        
        private STCLIENTLOGGINGDataTable tableSTCLIENTLOGGING;
        
        private STHTMLDataTable tableSTHTML;
        
        private STJOBDataTable tableSTJOB;
        
        private STJOBLOGDataTable tableSTJOBLOG;
        
        private STEMAILFILEDataTable tableSTEMAILFILE;
        
        private StoredProceduresDataTable tableStoredProcedures;
        
        private STTOKENDataTable tableSTTOKEN;
        
        private STCHIPDataTable tableSTCHIP;
        
        private STCODABOXDataTable tableSTCODABOX;
        
        private STCLIENTSETTINGSDataTable tableSTCLIENTSETTINGS;
        
        private STWEBPAGEDataTable tableSTWEBPAGE;
        
        private STWEBSHOPPAGEDataTable tableSTWEBSHOPPAGE;
        
        private STWEBSHOPPAGEITEMDataTable tableSTWEBSHOPPAGEITEM;
        
        private STAPPDataTable tableSTAPP;
        
        private STQRCODEDataTable tableSTQRCODE;
        
        private STPAYJOBDataTable tableSTPAYJOB;
        
        private STPAYOWNERDataTable tableSTPAYOWNER;
        
        private STNOTIFICATIONDataTable tableSTNOTIFICATION;
        
        private STTRENDREVENUEDataTable tableSTTRENDREVENUE;
        
        private STTRENDSUBDataTable tableSTTRENDSUB;
        
        private STLOGINDataTable tableSTLOGIN;
        
        private STDAYDataTable tableSTDAY;
        
        private STCLUBACCESSDataTable tableSTCLUBACCESS;
        
        private STTRANSDataTable tableSTTRANS;
        
        private STDEVICEMANAGERDataTable tableSTDEVICEMANAGER;
        
        private STPONTODataTable tableSTPONTO;
        
        private STPONTOACCOUNTDataTable tableSTPONTOACCOUNT;
        
        private STCOMPANYPROFILEDataTable tableSTCOMPANYPROFILE;
        
        private STWIDGETDataTable tableSTWIDGET;
        
        private STWIDGETITEMDataTable tableSTWIDGETITEM;
        
        private STJOBTYPEDataTable tableSTJOBTYPE;
        
        private STCLUBACCESSGATEDataTable tableSTCLUBACCESSGATE;
        
        private STCLIENTDISPLAYPANELDataTable tableSTCLIENTDISPLAYPANEL;
        
        private STCLIENTDISPLAYPANELITEMDataTable tableSTCLIENTDISPLAYPANELITEM;
        
        private STCLIENTDISPLAYHELPITEMDataTable tableSTCLIENTDISPLAYHELPITEM;
        
        private STAPIKEYLOGGINGDataTable tableSTAPIKEYLOGGING;
        
        private STAPIKEYDataTable tableSTAPIKEY;
        
        private STIMAGEDataTable tableSTIMAGE;
        
        private STCOUNTRYDataTable tableSTCOUNTRY;
        
        private global::System.Data.DataRelation relationFK_STGUIRESOURCES_STGUILANG;
        
        private global::System.Data.DataRelation relationFK_STREPORT_STREPORTACCESS;
        
        private global::System.Data.DataRelation relationFK_STPARAMETER_STPARAMETERHISTORY;
        
        private global::System.Data.DataRelation _relationSTJOB_STJOBLOG;
        
        private global::System.Data.DataRelation relationFK_STPAY_STPAYOWNER;
        
        private global::System.Data.DataRelation relationFK_STPONTOACCOUNT_STPONTO;
        
        private global::System.Data.DataRelation _relationSTWIDGET_STWIDGETITEM;
        
        private global::System.Data.DataRelation relationFK__STCLIENTD__displ__5C8F4637;
        
        private global::System.Data.DataRelation relationFK__STCLIENTD__panel__5F6BB2E2;
        
        private global::System.Data.DataRelation relationFK__STCLIENTD__displ__62481F8D;
        
        private global::System.Data.SchemaSerializationMode _schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public DLGeneral() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected DLGeneral(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context, false) {
            if ((this.IsBinarySerialized(info, context) == true)) {
                this.InitVars(false);
                global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler1 = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
                this.Tables.CollectionChanged += schemaChangedHandler1;
                this.Relations.CollectionChanged += schemaChangedHandler1;
                return;
            }
            string strSchema = ((string)(info.GetValue("XmlSchema", typeof(string))));
            if ((this.DetermineSchemaSerializationMode(info, context) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
                foreach (global::System.Data.DataTable table in ds.Tables) {
                    if ((base.Tables[table.TableName] == null)) {
                        continue;
                    }
                }
                this.DataSetName = ds.DataSetName;
                this.Prefix = ds.Prefix;
                this.Namespace = ds.Namespace;
                this.Locale = ds.Locale;
                this.CaseSensitive = ds.CaseSensitive;
                this.EnforceConstraints = ds.EnforceConstraints;
                this.Merge(ds, false, global::System.Data.MissingSchemaAction.Add);
                this.InitVars();
            }
            else {
                this.ReadXmlSchema(new global::System.Xml.XmlTextReader(new global::System.IO.StringReader(strSchema)));
            }
            this.GetSerializationData(info, context);
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            this.Relations.CollectionChanged += schemaChangedHandler;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STLAYOUTDataTable STLAYOUT {
            get {
                return this.tableSTLAYOUT;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STLOGGINGDataTable STLOGGING {
            get {
                return this.tableSTLOGGING;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPARAMETERDataTable STPARAMETER {
            get {
                return this.tableSTPARAMETER;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPAYDataTable STPAY {
            get {
                return this.tableSTPAY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLIENTDISPLAYDataTable STCLIENTDISPLAY {
            get {
                return this.tableSTCLIENTDISPLAY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STDBPROFILEDataTable STDBPROFILE {
            get {
                return this.tableSTDBPROFILE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STGUILANGDataTable STGUILANG {
            get {
                return this.tableSTGUILANG;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STGUIRESOURCESDataTable STGUIRESOURCES {
            get {
                return this.tableSTGUIRESOURCES;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMAILDataTable STEMAIL {
            get {
                return this.tableSTEMAIL;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMAILLANGDataTable STEMAILLANG {
            get {
                return this.tableSTEMAILLANG;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public databasesDataTable databases {
            get {
                return this.tabledatabases;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STMEMBERQUICKPICKDataTable STMEMBERQUICKPICK {
            get {
                return this.tableSTMEMBERQUICKPICK;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STTRENDSDataTable STTRENDS {
            get {
                return this.tableSTTRENDS;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STSERVICELOGGINGDataTable STSERVICELOGGING {
            get {
                return this.tableSTSERVICELOGGING;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STREPORTDataTable STREPORT {
            get {
                return this.tableSTREPORT;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STREPORTACCESSDataTable STREPORTACCESS {
            get {
                return this.tableSTREPORTACCESS;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STDOCUMENTDataTable STDOCUMENT {
            get {
                return this.tableSTDOCUMENT;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCITYDataTable STCITY {
            get {
                return this.tableSTCITY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPARAMETERHISTORYDataTable STPARAMETERHISTORY {
            get {
                return this.tableSTPARAMETERHISTORY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCHANGELOGDataTable STCHANGELOG {
            get {
                return this.tableSTCHANGELOG;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLIENTLOGGINGDataTable STCLIENTLOGGING {
            get {
                return this.tableSTCLIENTLOGGING;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STHTMLDataTable STHTML {
            get {
                return this.tableSTHTML;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STJOBDataTable STJOB {
            get {
                return this.tableSTJOB;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STJOBLOGDataTable STJOBLOG {
            get {
                return this.tableSTJOBLOG;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STEMAILFILEDataTable STEMAILFILE {
            get {
                return this.tableSTEMAILFILE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public StoredProceduresDataTable StoredProcedures {
            get {
                return this.tableStoredProcedures;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STTOKENDataTable STTOKEN {
            get {
                return this.tableSTTOKEN;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCHIPDataTable STCHIP {
            get {
                return this.tableSTCHIP;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCODABOXDataTable STCODABOX {
            get {
                return this.tableSTCODABOX;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLIENTSETTINGSDataTable STCLIENTSETTINGS {
            get {
                return this.tableSTCLIENTSETTINGS;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWEBPAGEDataTable STWEBPAGE {
            get {
                return this.tableSTWEBPAGE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWEBSHOPPAGEDataTable STWEBSHOPPAGE {
            get {
                return this.tableSTWEBSHOPPAGE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWEBSHOPPAGEITEMDataTable STWEBSHOPPAGEITEM {
            get {
                return this.tableSTWEBSHOPPAGEITEM;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STAPPDataTable STAPP {
            get {
                return this.tableSTAPP;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STQRCODEDataTable STQRCODE {
            get {
                return this.tableSTQRCODE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPAYJOBDataTable STPAYJOB {
            get {
                return this.tableSTPAYJOB;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPAYOWNERDataTable STPAYOWNER {
            get {
                return this.tableSTPAYOWNER;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STNOTIFICATIONDataTable STNOTIFICATION {
            get {
                return this.tableSTNOTIFICATION;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STTRENDREVENUEDataTable STTRENDREVENUE {
            get {
                return this.tableSTTRENDREVENUE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STTRENDSUBDataTable STTRENDSUB {
            get {
                return this.tableSTTRENDSUB;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STLOGINDataTable STLOGIN {
            get {
                return this.tableSTLOGIN;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STDAYDataTable STDAY {
            get {
                return this.tableSTDAY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLUBACCESSDataTable STCLUBACCESS {
            get {
                return this.tableSTCLUBACCESS;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STTRANSDataTable STTRANS {
            get {
                return this.tableSTTRANS;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STDEVICEMANAGERDataTable STDEVICEMANAGER {
            get {
                return this.tableSTDEVICEMANAGER;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPONTODataTable STPONTO {
            get {
                return this.tableSTPONTO;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STPONTOACCOUNTDataTable STPONTOACCOUNT {
            get {
                return this.tableSTPONTOACCOUNT;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCOMPANYPROFILEDataTable STCOMPANYPROFILE {
            get {
                return this.tableSTCOMPANYPROFILE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWIDGETDataTable STWIDGET {
            get {
                return this.tableSTWIDGET;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STWIDGETITEMDataTable STWIDGETITEM {
            get {
                return this.tableSTWIDGETITEM;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STJOBTYPEDataTable STJOBTYPE {
            get {
                return this.tableSTJOBTYPE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLUBACCESSGATEDataTable STCLUBACCESSGATE {
            get {
                return this.tableSTCLUBACCESSGATE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLIENTDISPLAYPANELDataTable STCLIENTDISPLAYPANEL {
            get {
                return this.tableSTCLIENTDISPLAYPANEL;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLIENTDISPLAYPANELITEMDataTable STCLIENTDISPLAYPANELITEM {
            get {
                return this.tableSTCLIENTDISPLAYPANELITEM;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCLIENTDISPLAYHELPITEMDataTable STCLIENTDISPLAYHELPITEM {
            get {
                return this.tableSTCLIENTDISPLAYHELPITEM;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STAPIKEYLOGGINGDataTable STAPIKEYLOGGING {
            get {
                return this.tableSTAPIKEYLOGGING;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STAPIKEYDataTable STAPIKEY {
            get {
                return this.tableSTAPIKEY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STIMAGEDataTable STIMAGE {
            get {
                return this.tableSTIMAGE;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Content)]
        public STCOUNTRYDataTable STCOUNTRY {
            get {
                return this.tableSTCOUNTRY;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataTableCollection Tables {
            get {
                return base.Tables;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public new global::System.Data.DataRelationCollection Relations {
            get {
                return base.Relations;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.BrowsableAttribute(true)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public override global::System.Data.SchemaSerializationMode SchemaSerializationMode {
            get {
                return this._schemaSerializationMode;
            }
            set {
                this._schemaSerializationMode = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override void InitializeDerivedDataSet() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public override global::System.Data.DataSet Clone() {
            DLGeneral cln = ((DLGeneral)(base.Clone()));
            cln.InitVars();
            cln.SchemaSerializationMode = this.SchemaSerializationMode;
            return cln;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override bool ShouldSerializeTables() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override bool ShouldSerializeRelations() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitClass() {
            this.DataSetName = "DLGeneral";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DLGeneral.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableSTLAYOUT = new STLAYOUTDataTable();
            base.Tables.Add(this.tableSTLAYOUT);
            this.tableSTLOGGING = new STLOGGINGDataTable();
            base.Tables.Add(this.tableSTLOGGING);
            this.tableSTPARAMETER = new STPARAMETERDataTable();
            base.Tables.Add(this.tableSTPARAMETER);
            this.tableSTPAY = new STPAYDataTable();
            base.Tables.Add(this.tableSTPAY);
            this.tableSTCLIENTDISPLAY = new STCLIENTDISPLAYDataTable();
            base.Tables.Add(this.tableSTCLIENTDISPLAY);
            this.tableSTDBPROFILE = new STDBPROFILEDataTable();
            base.Tables.Add(this.tableSTDBPROFILE);
            this.tableSTGUILANG = new STGUILANGDataTable();
            base.Tables.Add(this.tableSTGUILANG);
            this.tableSTGUIRESOURCES = new STGUIRESOURCESDataTable();
            base.Tables.Add(this.tableSTGUIRESOURCES);
            this.tableSTEMAIL = new STEMAILDataTable();
            base.Tables.Add(this.tableSTEMAIL);
            this.tableSTEMAILLANG = new STEMAILLANGDataTable();
            base.Tables.Add(this.tableSTEMAILLANG);
            this.tabledatabases = new databasesDataTable();
            base.Tables.Add(this.tabledatabases);
            this.tableSTMEMBERQUICKPICK = new STMEMBERQUICKPICKDataTable();
            base.Tables.Add(this.tableSTMEMBERQUICKPICK);
            this.tableSTTRENDS = new STTRENDSDataTable();
            base.Tables.Add(this.tableSTTRENDS);
            this.tableSTSERVICELOGGING = new STSERVICELOGGINGDataTable();
            base.Tables.Add(this.tableSTSERVICELOGGING);
            this.tableSTREPORT = new STREPORTDataTable();
            base.Tables.Add(this.tableSTREPORT);
            this.tableSTREPORTACCESS = new STREPORTACCESSDataTable();
            base.Tables.Add(this.tableSTREPORTACCESS);
            this.tableSTDOCUMENT = new STDOCUMENTDataTable();
            base.Tables.Add(this.tableSTDOCUMENT);
            this.tableSTCITY = new STCITYDataTable();
            base.Tables.Add(this.tableSTCITY);
            this.tableSTPARAMETERHISTORY = new STPARAMETERHISTORYDataTable();
            base.Tables.Add(this.tableSTPARAMETERHISTORY);
            this.tableSTCHANGELOG = new STCHANGELOGDataTable();
            base.Tables.Add(this.tableSTCHANGELOG);
            this.tableSTCLIENTLOGGING = new STCLIENTLOGGINGDataTable();
            base.Tables.Add(this.tableSTCLIENTLOGGING);
            this.tableSTHTML = new STHTMLDataTable();
            base.Tables.Add(this.tableSTHTML);
            this.tableSTJOB = new STJOBDataTable();
            base.Tables.Add(this.tableSTJOB);
            this.tableSTJOBLOG = new STJOBLOGDataTable();
            base.Tables.Add(this.tableSTJOBLOG);
            this.tableSTEMAILFILE = new STEMAILFILEDataTable();
            base.Tables.Add(this.tableSTEMAILFILE);
            this.tableStoredProcedures = new StoredProceduresDataTable();
            base.Tables.Add(this.tableStoredProcedures);
            this.tableSTTOKEN = new STTOKENDataTable();
            base.Tables.Add(this.tableSTTOKEN);
            this.tableSTCHIP = new STCHIPDataTable();
            base.Tables.Add(this.tableSTCHIP);
            this.tableSTCODABOX = new STCODABOXDataTable();
            base.Tables.Add(this.tableSTCODABOX);
            this.tableSTCLIENTSETTINGS = new STCLIENTSETTINGSDataTable();
            base.Tables.Add(this.tableSTCLIENTSETTINGS);
            this.tableSTWEBPAGE = new STWEBPAGEDataTable();
            base.Tables.Add(this.tableSTWEBPAGE);
            this.tableSTWEBSHOPPAGE = new STWEBSHOPPAGEDataTable();
            base.Tables.Add(this.tableSTWEBSHOPPAGE);
            this.tableSTWEBSHOPPAGEITEM = new STWEBSHOPPAGEITEMDataTable();
            base.Tables.Add(this.tableSTWEBSHOPPAGEITEM);
            this.tableSTAPP = new STAPPDataTable();
            base.Tables.Add(this.tableSTAPP);
            this.tableSTQRCODE = new STQRCODEDataTable();
            base.Tables.Add(this.tableSTQRCODE);
            this.tableSTPAYJOB = new STPAYJOBDataTable();
            base.Tables.Add(this.tableSTPAYJOB);
            this.tableSTPAYOWNER = new STPAYOWNERDataTable();
            base.Tables.Add(this.tableSTPAYOWNER);
            this.tableSTNOTIFICATION = new STNOTIFICATIONDataTable();
            base.Tables.Add(this.tableSTNOTIFICATION);
            this.tableSTTRENDREVENUE = new STTRENDREVENUEDataTable();
            base.Tables.Add(this.tableSTTRENDREVENUE);
            this.tableSTTRENDSUB = new STTRENDSUBDataTable();
            base.Tables.Add(this.tableSTTRENDSUB);
            this.tableSTLOGIN = new STLOGINDataTable();
            base.Tables.Add(this.tableSTLOGIN);
            this.tableSTDAY = new STDAYDataTable();
            base.Tables.Add(this.tableSTDAY);
            this.tableSTCLUBACCESS = new STCLUBACCESSDataTable();
            base.Tables.Add(this.tableSTCLUBACCESS);
            this.tableSTTRANS = new STTRANSDataTable();
            base.Tables.Add(this.tableSTTRANS);
            this.tableSTDEVICEMANAGER = new STDEVICEMANAGERDataTable();
            base.Tables.Add(this.tableSTDEVICEMANAGER);
            this.tableSTPONTO = new STPONTODataTable();
            base.Tables.Add(this.tableSTPONTO);
            this.tableSTPONTOACCOUNT = new STPONTOACCOUNTDataTable();
            base.Tables.Add(this.tableSTPONTOACCOUNT);
            this.tableSTCOMPANYPROFILE = new STCOMPANYPROFILEDataTable();
            base.Tables.Add(this.tableSTCOMPANYPROFILE);
            this.tableSTWIDGET = new STWIDGETDataTable();
            base.Tables.Add(this.tableSTWIDGET);
            this.tableSTWIDGETITEM = new STWIDGETITEMDataTable();
            base.Tables.Add(this.tableSTWIDGETITEM);
            this.tableSTJOBTYPE = new STJOBTYPEDataTable();
            base.Tables.Add(this.tableSTJOBTYPE);
            this.tableSTCLUBACCESSGATE = new STCLUBACCESSGATEDataTable();
            base.Tables.Add(this.tableSTCLUBACCESSGATE);
            this.tableSTCLIENTDISPLAYPANEL = new STCLIENTDISPLAYPANELDataTable();
            base.Tables.Add(this.tableSTCLIENTDISPLAYPANEL);
            this.tableSTCLIENTDISPLAYPANELITEM = new STCLIENTDISPLAYPANELITEMDataTable();
            base.Tables.Add(this.tableSTCLIENTDISPLAYPANELITEM);
            this.tableSTCLIENTDISPLAYHELPITEM = new STCLIENTDISPLAYHELPITEMDataTable();
            base.Tables.Add(this.tableSTCLIENTDISPLAYHELPITEM);
            this.tableSTAPIKEYLOGGING = new STAPIKEYLOGGINGDataTable();
            base.Tables.Add(this.tableSTAPIKEYLOGGING);
            this.tableSTAPIKEY = new STAPIKEYDataTable();
            base.Tables.Add(this.tableSTAPIKEY);
            this.tableSTIMAGE = new STIMAGEDataTable();
            base.Tables.Add(this.tableSTIMAGE);
            this.tableSTCOUNTRY = new STCOUNTRYDataTable();
            base.Tables.Add(this.tableSTCOUNTRY);
            this.relationFK_STGUIRESOURCES_STGUILANG = new global::System.Data.DataRelation("FK_STGUIRESOURCES_STGUILANG", new global::System.Data.DataColumn[] {
                        this.tableSTGUILANG.lang_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTGUIRESOURCES.lang_idColumn}, false);
            this.Relations.Add(this.relationFK_STGUIRESOURCES_STGUILANG);
            this.relationFK_STREPORT_STREPORTACCESS = new global::System.Data.DataRelation("FK_STREPORT_STREPORTACCESS", new global::System.Data.DataColumn[] {
                        this.tableSTREPORT.rep_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTREPORTACCESS.rep_idColumn}, false);
            this.Relations.Add(this.relationFK_STREPORT_STREPORTACCESS);
            this.relationFK_STPARAMETER_STPARAMETERHISTORY = new global::System.Data.DataRelation("FK_STPARAMETER_STPARAMETERHISTORY", new global::System.Data.DataColumn[] {
                        this.tableSTPARAMETER.nameColumn,
                        this.tableSTPARAMETER.owner_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPARAMETERHISTORY.nameColumn,
                        this.tableSTPARAMETERHISTORY.owner_idColumn}, false);
            this.Relations.Add(this.relationFK_STPARAMETER_STPARAMETERHISTORY);
            this._relationSTJOB_STJOBLOG = new global::System.Data.DataRelation("STJOB$STJOBLOG", new global::System.Data.DataColumn[] {
                        this.tableSTJOB.job_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTJOBLOG.job_idColumn}, false);
            this.Relations.Add(this._relationSTJOB_STJOBLOG);
            this.relationFK_STPAY_STPAYOWNER = new global::System.Data.DataRelation("FK_STPAY_STPAYOWNER", new global::System.Data.DataColumn[] {
                        this.tableSTPAY.pay_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPAYOWNER.pay_idColumn}, false);
            this.Relations.Add(this.relationFK_STPAY_STPAYOWNER);
            this.relationFK_STPONTOACCOUNT_STPONTO = new global::System.Data.DataRelation("FK_STPONTOACCOUNT_STPONTO", new global::System.Data.DataColumn[] {
                        this.tableSTPONTO.org_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPONTOACCOUNT.org_idColumn}, false);
            this.Relations.Add(this.relationFK_STPONTOACCOUNT_STPONTO);
            this._relationSTWIDGET_STWIDGETITEM = new global::System.Data.DataRelation("STWIDGET$STWIDGETITEM", new global::System.Data.DataColumn[] {
                        this.tableSTWIDGET.widget_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTWIDGETITEM.widget_idColumn}, false);
            this.Relations.Add(this._relationSTWIDGET_STWIDGETITEM);
            this.relationFK__STCLIENTD__displ__5C8F4637 = new global::System.Data.DataRelation("FK__STCLIENTD__displ__5C8F4637", new global::System.Data.DataColumn[] {
                        this.tableSTCLIENTDISPLAY.display_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTCLIENTDISPLAYPANEL.display_idColumn}, false);
            this.Relations.Add(this.relationFK__STCLIENTD__displ__5C8F4637);
            this.relationFK__STCLIENTD__panel__5F6BB2E2 = new global::System.Data.DataRelation("FK__STCLIENTD__panel__5F6BB2E2", new global::System.Data.DataColumn[] {
                        this.tableSTCLIENTDISPLAYPANEL.panel_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTCLIENTDISPLAYPANELITEM.panel_idColumn}, false);
            this.Relations.Add(this.relationFK__STCLIENTD__panel__5F6BB2E2);
            this.relationFK__STCLIENTD__displ__62481F8D = new global::System.Data.DataRelation("FK__STCLIENTD__displ__62481F8D", new global::System.Data.DataColumn[] {
                        this.tableSTCLIENTDISPLAY.display_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTCLIENTDISPLAYHELPITEM.display_idColumn}, false);
            this.Relations.Add(this.relationFK__STCLIENTD__displ__62481F8D);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTLAYOUT() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTLOGGING() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPARAMETER() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPAY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLIENTDISPLAY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTDBPROFILE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTGUILANG() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTGUIRESOURCES() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTEMAIL() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTEMAILLANG() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializedatabases() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERQUICKPICK() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTTRENDS() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTSERVICELOGGING() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTREPORT() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTREPORTACCESS() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTDOCUMENT() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCITY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPARAMETERHISTORY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCHANGELOG() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLIENTLOGGING() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTHTML() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTJOB() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTJOBLOG() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTEMAILFILE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeStoredProcedures() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTTOKEN() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCHIP() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCODABOX() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLIENTSETTINGS() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTWEBPAGE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTWEBSHOPPAGE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTWEBSHOPPAGEITEM() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTAPP() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTQRCODE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPAYJOB() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPAYOWNER() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTNOTIFICATION() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTTRENDREVENUE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTTRENDSUB() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTLOGIN() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTDAY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLUBACCESS() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTTRANS() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTDEVICEMANAGER() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPONTO() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTPONTOACCOUNT() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCOMPANYPROFILE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTWIDGET() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTWIDGETITEM() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTJOBTYPE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLUBACCESSGATE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLIENTDISPLAYPANEL() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLIENTDISPLAYPANELITEM() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCLIENTDISPLAYHELPITEM() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTAPIKEYLOGGING() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTAPIKEY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTIMAGE() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTCOUNTRY() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            DLGeneral ds = new DLGeneral();
            global::System.Xml.Schema.XmlSchemaComplexType type = new global::System.Xml.Schema.XmlSchemaComplexType();
            global::System.Xml.Schema.XmlSchemaSequence sequence = new global::System.Xml.Schema.XmlSchemaSequence();
            global::System.Xml.Schema.XmlSchemaAny any = new global::System.Xml.Schema.XmlSchemaAny();
            any.Namespace = ds.Namespace;
            sequence.Items.Add(any);
            type.Particle = sequence;
            global::System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
            if (!xs.Contains(dsSchema.TargetNamespace)) {
                xs.Add(dsSchema);
            }
            return type;
        }
    }
}

#pragma warning restore 1591
