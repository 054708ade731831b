#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
    
    
    public partial class DLPos : global::System.Data.DataSet {
        
        private global::System.Data.SchemaSerializationMode _schemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public DLPos() {
            this.BeginInit();
            this.InitClass();
            global::System.ComponentModel.CollectionChangeEventHandler schemaChangedHandler = new global::System.ComponentModel.CollectionChangeEventHandler(this.SchemaChanged);
            base.Tables.CollectionChanged += schemaChangedHandler;
            base.Relations.CollectionChanged += schemaChangedHandler;
            this.EndInit();
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected DLPos(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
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
            DLPos cln = ((DLPos)(base.Clone()));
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
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXml(reader);
                if ((ds.Tables["STPOSGROUP"] != null)) {
                    base.Tables.Add(new STPOSGROUPDataTable(ds.Tables["STPOSGROUP"]));
                }
                if ((ds.Tables["STPOSITEM"] != null)) {
                    base.Tables.Add(new STPOSITEMDataTable(ds.Tables["STPOSITEM"]));
                }
                if ((ds.Tables["STPOSLAYOUT"] != null)) {
                    base.Tables.Add(new STPOSLAYOUTDataTable(ds.Tables["STPOSLAYOUT"]));
                }
                if ((ds.Tables["STPOSLAYOUTGROUP"] != null)) {
                    base.Tables.Add(new STPOSLAYOUTGROUPDataTable(ds.Tables["STPOSLAYOUTGROUP"]));
                }
                if ((ds.Tables["STPOSLAYOUTGROUPITEM"] != null)) {
                    base.Tables.Add(new STPOSLAYOUTGROUPITEMDataTable(ds.Tables["STPOSLAYOUTGROUPITEM"]));
                }
                if ((ds.Tables["STPOSPOINT"] != null)) {
                    base.Tables.Add(new STPOSPOINTDataTable(ds.Tables["STPOSPOINT"]));
                }
                if ((ds.Tables["STPOSROOM"] != null)) {
                    base.Tables.Add(new STPOSROOMDataTable(ds.Tables["STPOSROOM"]));
                }
                if ((ds.Tables["STPOSTABLE"] != null)) {
                    base.Tables.Add(new STPOSTABLEDataTable(ds.Tables["STPOSTABLE"]));
                }
                if ((ds.Tables["STPOSTABLEITEM"] != null)) {
                    base.Tables.Add(new STPOSTABLEITEMDataTable(ds.Tables["STPOSTABLEITEM"]));
                }
                if ((ds.Tables["STREVENUEREPORT"] != null)) {
                    base.Tables.Add(new STREVENUEREPORTDataTable(ds.Tables["STREVENUEREPORT"]));
                }
                if ((ds.Tables["STREVENUE"] != null)) {
                    base.Tables.Add(new STREVENUEDataTable(ds.Tables["STREVENUE"]));
                }
                if ((ds.Tables["STMONEY"] != null)) {
                    base.Tables.Add(new STMONEYDataTable(ds.Tables["STMONEY"]));
                }
                if ((ds.Tables["STINVOICE"] != null)) {
                    base.Tables.Add(new STINVOICEDataTable(ds.Tables["STINVOICE"]));
                }
                if ((ds.Tables["STINVOICELINE"] != null)) {
                    base.Tables.Add(new STINVOICELINEDataTable(ds.Tables["STINVOICELINE"]));
                }
                if ((ds.Tables["STPOSITEMINFO"] != null)) {
                    base.Tables.Add(new STPOSITEMINFODataTable(ds.Tables["STPOSITEMINFO"]));
                }
                if ((ds.Tables["STPOSITEMSUBITEM"] != null)) {
                    base.Tables.Add(new STPOSITEMSUBITEMDataTable(ds.Tables["STPOSITEMSUBITEM"]));
                }
                if ((ds.Tables["STSTOCKHISTORY"] != null)) {
                    base.Tables.Add(new STSTOCKHISTORYDataTable(ds.Tables["STSTOCKHISTORY"]));
                }
                if ((ds.Tables["STINVOICEPAYMENT"] != null)) {
                    base.Tables.Add(new STINVOICEPAYMENTDataTable(ds.Tables["STINVOICEPAYMENT"]));
                }
                if ((ds.Tables["STINVOICERELATION"] != null)) {
                    base.Tables.Add(new STINVOICERELATIONDataTable(ds.Tables["STINVOICERELATION"]));
                }
                if ((ds.Tables["STINVOICESTATUS"] != null)) {
                    base.Tables.Add(new STINVOICESTATUSDataTable(ds.Tables["STINVOICESTATUS"]));
                }
                if ((ds.Tables["STINVOICEHISTORY"] != null)) {
                    base.Tables.Add(new STINVOICEHISTORYDataTable(ds.Tables["STINVOICEHISTORY"]));
                }
                if ((ds.Tables["STTRANSACTION"] != null)) {
                    base.Tables.Add(new STTRANSACTIONDataTable(ds.Tables["STTRANSACTION"]));
                }
                if ((ds.Tables["STBALANCE"] != null)) {
                    base.Tables.Add(new STBALANCEDataTable(ds.Tables["STBALANCE"]));
                }
                if ((ds.Tables["STORDER"] != null)) {
                    base.Tables.Add(new STORDERDataTable(ds.Tables["STORDER"]));
                }
                if ((ds.Tables["STORDERITEM"] != null)) {
                    base.Tables.Add(new STORDERITEMDataTable(ds.Tables["STORDERITEM"]));
                }
                if ((ds.Tables["STSTOCK"] != null)) {
                    base.Tables.Add(new STSTOCKDataTable(ds.Tables["STSTOCK"]));
                }
                if ((ds.Tables["STCOUPON"] != null)) {
                    base.Tables.Add(new STCOUPONDataTable(ds.Tables["STCOUPON"]));
                }
                if ((ds.Tables["STVOUCHER"] != null)) {
                    base.Tables.Add(new STVOUCHERDataTable(ds.Tables["STVOUCHER"]));
                }
                if ((ds.Tables["STSTOCKITEM"] != null)) {
                    base.Tables.Add(new STSTOCKITEMDataTable(ds.Tables["STSTOCKITEM"]));
                }
                if ((ds.Tables["STINVOICERELATIONOWNER"] != null)) {
                    base.Tables.Add(new STINVOICERELATIONOWNERDataTable(ds.Tables["STINVOICERELATIONOWNER"]));
                }
                if ((ds.Tables["STBILL"] != null)) {
                    base.Tables.Add(new STBILLDataTable(ds.Tables["STBILL"]));
                }
                if ((ds.Tables["STBILLITEMS"] != null)) {
                    base.Tables.Add(new STBILLITEMSDataTable(ds.Tables["STBILLITEMS"]));
                }
                if ((ds.Tables["STSALESORDER"] != null)) {
                    base.Tables.Add(new STSALESORDERDataTable(ds.Tables["STSALESORDER"]));
                }
                if ((ds.Tables["STSALESORDERITEM"] != null)) {
                    base.Tables.Add(new STSALESORDERITEMDataTable(ds.Tables["STSALESORDERITEM"]));
                }
                if ((ds.Tables["STSALESORDERSTATUS"] != null)) {
                    base.Tables.Add(new STSALESORDERSTATUSDataTable(ds.Tables["STSALESORDERSTATUS"]));
                }
                if ((ds.Tables["STSALESORDERSTATUSFLOW"] != null)) {
                    base.Tables.Add(new STSALESORDERSTATUSFLOWDataTable(ds.Tables["STSALESORDERSTATUSFLOW"]));
                }
                if ((ds.Tables["STSALESORDERHISTORY"] != null)) {
                    base.Tables.Add(new STSALESORDERHISTORYDataTable(ds.Tables["STSALESORDERHISTORY"]));
                }
                if ((ds.Tables["STSALESORDERORIGIN"] != null)) {
                    base.Tables.Add(new STSALESORDERORIGINDataTable(ds.Tables["STSALESORDERORIGIN"]));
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
                this.ReadXml(reader);
                this.InitVars();
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override global::System.Xml.Schema.XmlSchema GetSchemaSerializable() {
            global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream();
            this.WriteXmlSchema(new global::System.Xml.XmlTextWriter(stream, null));
            stream.Position = 0;
            return global::System.Xml.Schema.XmlSchema.Read(new global::System.Xml.XmlTextReader(stream), null);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars() {
            this.InitVars(true);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public static global::System.Xml.Schema.XmlSchemaComplexType GetTypedDataSetSchema(global::System.Xml.Schema.XmlSchemaSet xs) {
            DLPos ds = new DLPos();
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
