#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("DLPos")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class DLPos : global::System.Data.DataSet {
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void InitClass() {
            this.DataSetName = "DLPos";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DLPos.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableSTPOSGROUP = new STPOSGROUPDataTable();
            base.Tables.Add(this.tableSTPOSGROUP);
            this.tableSTPOSITEM = new STPOSITEMDataTable();
            base.Tables.Add(this.tableSTPOSITEM);
            this.tableSTPOSLAYOUT = new STPOSLAYOUTDataTable();
            base.Tables.Add(this.tableSTPOSLAYOUT);
            this.tableSTPOSLAYOUTGROUP = new STPOSLAYOUTGROUPDataTable();
            base.Tables.Add(this.tableSTPOSLAYOUTGROUP);
            this.tableSTPOSLAYOUTGROUPITEM = new STPOSLAYOUTGROUPITEMDataTable();
            base.Tables.Add(this.tableSTPOSLAYOUTGROUPITEM);
            this.tableSTPOSPOINT = new STPOSPOINTDataTable();
            base.Tables.Add(this.tableSTPOSPOINT);
            this.tableSTPOSROOM = new STPOSROOMDataTable();
            base.Tables.Add(this.tableSTPOSROOM);
            this.tableSTPOSTABLE = new STPOSTABLEDataTable();
            base.Tables.Add(this.tableSTPOSTABLE);
            this.tableSTPOSTABLEITEM = new STPOSTABLEITEMDataTable();
            base.Tables.Add(this.tableSTPOSTABLEITEM);
            this.tableSTREVENUEREPORT = new STREVENUEREPORTDataTable();
            base.Tables.Add(this.tableSTREVENUEREPORT);
            this.tableSTREVENUE = new STREVENUEDataTable();
            base.Tables.Add(this.tableSTREVENUE);
            this.tableSTMONEY = new STMONEYDataTable();
            base.Tables.Add(this.tableSTMONEY);
            this.tableSTINVOICE = new STINVOICEDataTable();
            base.Tables.Add(this.tableSTINVOICE);
            this.tableSTINVOICELINE = new STINVOICELINEDataTable();
            base.Tables.Add(this.tableSTINVOICELINE);
            this.tableSTPOSITEMINFO = new STPOSITEMINFODataTable();
            base.Tables.Add(this.tableSTPOSITEMINFO);
            this.tableSTPOSITEMSUBITEM = new STPOSITEMSUBITEMDataTable();
            base.Tables.Add(this.tableSTPOSITEMSUBITEM);
            this.tableSTSTOCKHISTORY = new STSTOCKHISTORYDataTable();
            base.Tables.Add(this.tableSTSTOCKHISTORY);
            this.tableSTINVOICEPAYMENT = new STINVOICEPAYMENTDataTable();
            base.Tables.Add(this.tableSTINVOICEPAYMENT);
            this.tableSTINVOICERELATION = new STINVOICERELATIONDataTable();
            base.Tables.Add(this.tableSTINVOICERELATION);
            this.tableSTINVOICESTATUS = new STINVOICESTATUSDataTable();
            base.Tables.Add(this.tableSTINVOICESTATUS);
            this.tableSTINVOICEHISTORY = new STINVOICEHISTORYDataTable();
            base.Tables.Add(this.tableSTINVOICEHISTORY);
            this.tableSTTRANSACTION = new STTRANSACTIONDataTable();
            base.Tables.Add(this.tableSTTRANSACTION);
            this.tableSTBALANCE = new STBALANCEDataTable();
            base.Tables.Add(this.tableSTBALANCE);
            this.tableSTORDER = new STORDERDataTable();
            base.Tables.Add(this.tableSTORDER);
            this.tableSTORDERITEM = new STORDERITEMDataTable();
            base.Tables.Add(this.tableSTORDERITEM);
            this.tableSTSTOCK = new STSTOCKDataTable();
            base.Tables.Add(this.tableSTSTOCK);
            this.tableSTCOUPON = new STCOUPONDataTable();
            base.Tables.Add(this.tableSTCOUPON);
            this.tableSTVOUCHER = new STVOUCHERDataTable();
            base.Tables.Add(this.tableSTVOUCHER);
            this.tableSTSTOCKITEM = new STSTOCKITEMDataTable();
            base.Tables.Add(this.tableSTSTOCKITEM);
            this.tableSTINVOICERELATIONOWNER = new STINVOICERELATIONOWNERDataTable();
            base.Tables.Add(this.tableSTINVOICERELATIONOWNER);
            this.tableSTBILL = new STBILLDataTable();
            base.Tables.Add(this.tableSTBILL);
            this.tableSTBILLITEMS = new STBILLITEMSDataTable();
            base.Tables.Add(this.tableSTBILLITEMS);
            this.tableSTSALESORDER = new STSALESORDERDataTable();
            base.Tables.Add(this.tableSTSALESORDER);
            this.tableSTSALESORDERITEM = new STSALESORDERITEMDataTable();
            base.Tables.Add(this.tableSTSALESORDERITEM);
            this.tableSTSALESORDERSTATUS = new STSALESORDERSTATUSDataTable();
            base.Tables.Add(this.tableSTSALESORDERSTATUS);
            this.tableSTSALESORDERSTATUSFLOW = new STSALESORDERSTATUSFLOWDataTable();
            base.Tables.Add(this.tableSTSALESORDERSTATUSFLOW);
            this.tableSTSALESORDERHISTORY = new STSALESORDERHISTORYDataTable();
            base.Tables.Add(this.tableSTSALESORDERHISTORY);
            this.tableSTSALESORDERORIGIN = new STSALESORDERORIGINDataTable();
            base.Tables.Add(this.tableSTSALESORDERORIGIN);
            this._relationSTPOSLAYOUTGROUP_STPOSGROUPSTPOSLAYOUTGROUP = new global::System.Data.DataRelation("STPOSLAYOUTGROUP$STPOSGROUPSTPOSLAYOUTGROUP", new global::System.Data.DataColumn[] {
                        this.tableSTPOSGROUP.group_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUTGROUP.group_idColumn}, false);
            this.Relations.Add(this._relationSTPOSLAYOUTGROUP_STPOSGROUPSTPOSLAYOUTGROUP);
            this._relationSTPOSLAYOUTGROUP_STPOSLAYOUTSTPOSLAYOUTGROUP = new global::System.Data.DataRelation("STPOSLAYOUTGROUP$STPOSLAYOUTSTPOSLAYOUTGROUP", new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUT.layout_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUTGROUP.layout_idColumn}, false);
            this.Relations.Add(this._relationSTPOSLAYOUTGROUP_STPOSLAYOUTSTPOSLAYOUTGROUP);
            this._relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM = new global::System.Data.DataRelation("STPOSLAYOUTGROUPITEM$STPOSITEMSTPOSLAYOUTGROUPITEM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUTGROUPITEM.item_idColumn}, false);
            this.Relations.Add(this._relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM);
            this._relationSTPOSLAYOUTGROUPITEM_STPOSLAYOUTGROUPSTPOSLAYOUTGROUPITEM = new global::System.Data.DataRelation("STPOSLAYOUTGROUPITEM$STPOSLAYOUTGROUPSTPOSLAYOUTGROUPITEM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUTGROUP.layout_idColumn,
                        this.tableSTPOSLAYOUTGROUP.group_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUTGROUPITEM.layout_idColumn,
                        this.tableSTPOSLAYOUTGROUPITEM.group_idColumn}, false);
            this.Relations.Add(this._relationSTPOSLAYOUTGROUPITEM_STPOSLAYOUTGROUPSTPOSLAYOUTGROUPITEM);
            this.relationFK_STPOSTABLE_STPOSROOM = new global::System.Data.DataRelation("FK_STPOSTABLE_STPOSROOM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSROOM.room_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSTABLE.room_idColumn}, false);
            this.Relations.Add(this.relationFK_STPOSTABLE_STPOSROOM);
            this.relationFK_STPOSTABLEITEM_STPOSITEM = new global::System.Data.DataRelation("FK_STPOSTABLEITEM_STPOSITEM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSTABLEITEM.item_idColumn}, false);
            this.Relations.Add(this.relationFK_STPOSTABLEITEM_STPOSITEM);
            this.relationFK_STPOSTABLEITEM_STPOSTABLE = new global::System.Data.DataRelation("FK_STPOSTABLEITEM_STPOSTABLE", new global::System.Data.DataColumn[] {
                        this.tableSTPOSTABLE.table_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSTABLEITEM.table_idColumn}, false);
            this.Relations.Add(this.relationFK_STPOSTABLEITEM_STPOSTABLE);
            this.relationFK_STPOSITEM_STREVENUE1 = new global::System.Data.DataRelation("FK_STPOSITEM_STREVENUE1", new global::System.Data.DataColumn[] {
                        this.tableSTREVENUEREPORT.revenue_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.revenue_idColumn}, false);
            this.Relations.Add(this.relationFK_STPOSITEM_STREVENUE1);
            this.relationFK_STPOSITEM_STREVENUE = new global::System.Data.DataRelation("FK_STPOSITEM_STREVENUE", new global::System.Data.DataColumn[] {
                        this.tableSTREVENUE.revenue_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.revenue_idColumn}, false);
            this.Relations.Add(this.relationFK_STPOSITEM_STREVENUE);
            this.relationPK_STINVOICE_STINVOICELINE = new global::System.Data.DataRelation("PK_STINVOICE_STINVOICELINE", new global::System.Data.DataColumn[] {
                        this.tableSTINVOICE.invoice_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTINVOICELINE.invoice_idColumn}, false);
            this.Relations.Add(this.relationPK_STINVOICE_STINVOICELINE);
            this.relationPK_STPOSITEM_STPOSITEMINFO = new global::System.Data.DataRelation("PK_STPOSITEM_STPOSITEMINFO", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEMINFO.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STPOSITEMINFO);
            this.relationPK_STPOSITEM_STPOSITEMSUBITEM = new global::System.Data.DataRelation("PK_STPOSITEM_STPOSITEMSUBITEM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEMSUBITEM.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STPOSITEMSUBITEM);
            this.relationPK_STPOSITEM_STPOSITEMSUBITEM2 = new global::System.Data.DataRelation("PK_STPOSITEM_STPOSITEMSUBITEM2", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEMSUBITEM.sub_item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STPOSITEMSUBITEM2);
            this.relationPK_STPOSGROUP_STPOSITEM = new global::System.Data.DataRelation("PK_STPOSGROUP_STPOSITEM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSGROUP.group_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.group_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSGROUP_STPOSITEM);
            this.relationPK_STINVOICE_STINVOICEPAYMENT = new global::System.Data.DataRelation("PK_STINVOICE_STINVOICEPAYMENT", new global::System.Data.DataColumn[] {
                        this.tableSTINVOICE.invoice_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTINVOICEPAYMENT.invoice_idColumn}, false);
            this.Relations.Add(this.relationPK_STINVOICE_STINVOICEPAYMENT);
            this.relationPK_STINVOICERELATION_STINVOICE = new global::System.Data.DataRelation("PK_STINVOICERELATION_STINVOICE", new global::System.Data.DataColumn[] {
                        this.tableSTINVOICERELATION.relation_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTINVOICE.relation_idColumn}, false);
            this.Relations.Add(this.relationPK_STINVOICERELATION_STINVOICE);
            this.relationFK_STINVOICEHISTORY_STINVOICE = new global::System.Data.DataRelation("FK_STINVOICEHISTORY_STINVOICE", new global::System.Data.DataColumn[] {
                        this.tableSTINVOICE.invoice_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTINVOICEHISTORY.INVOICE_idColumn}, false);
            this.Relations.Add(this.relationFK_STINVOICEHISTORY_STINVOICE);
            this.relationFK__STORDERIT__order__0E4FC1DC = new global::System.Data.DataRelation("FK__STORDERIT__order__0E4FC1DC", new global::System.Data.DataColumn[] {
                        this.tableSTORDER.order_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTORDERITEM.order_idColumn}, false);
            this.Relations.Add(this.relationFK__STORDERIT__order__0E4FC1DC);
            this.relationPK_STPOSITEM_STSTOCK = new global::System.Data.DataRelation("PK_STPOSITEM_STSTOCK", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STSTOCK);
            this._relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM1 = new global::System.Data.DataRelation("STPOSLAYOUTGROUPITEM$STPOSITEMSTPOSLAYOUTGROUPITEM1", new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSLAYOUTGROUPITEM.item_idColumn}, false);
            this.Relations.Add(this._relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM1);
            this.relationFK_STPOSTABLEITEM_STPOSITEM1 = new global::System.Data.DataRelation("FK_STPOSTABLEITEM_STPOSITEM1", new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSTABLEITEM.item_idColumn}, false);
            this.Relations.Add(this.relationFK_STPOSTABLEITEM_STPOSITEM1);
            this.relationPK_STPOSITEM_STPOSITEMINFO1 = new global::System.Data.DataRelation("PK_STPOSITEM_STPOSITEMINFO1", new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEMINFO.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STPOSITEMINFO1);
            this.relationPK_STPOSITEM_STPOSITEMSUBITEM1 = new global::System.Data.DataRelation("PK_STPOSITEM_STPOSITEMSUBITEM1", new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEMSUBITEM.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STPOSITEMSUBITEM1);
            this.relationPK_STPOSITEM_STPOSITEMSUBITEM21 = new global::System.Data.DataRelation("PK_STPOSITEM_STPOSITEMSUBITEM21", new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEMSUBITEM.sub_item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STPOSITEMSUBITEM21);
            this.relationPK_STPOSITEM_STSTOCKITEM = new global::System.Data.DataRelation("PK_STPOSITEM_STSTOCKITEM", new global::System.Data.DataColumn[] {
                        this.tableSTPOSITEM.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSTOCKITEM.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STSTOCKITEM);
            this.relationFK_STINVOICERELATION_STINVOICERELATIONOWNER = new global::System.Data.DataRelation("FK_STINVOICERELATION_STINVOICERELATIONOWNER", new global::System.Data.DataColumn[] {
                        this.tableSTINVOICERELATION.relation_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTINVOICERELATIONOWNER.relation_idColumn}, false);
            this.Relations.Add(this.relationFK_STINVOICERELATION_STINVOICERELATIONOWNER);
            this.relationPK_STPOSITEM_STSTOCKITEM1 = new global::System.Data.DataRelation("PK_STPOSITEM_STSTOCKITEM1", new global::System.Data.DataColumn[] {
                        this.tableSTSTOCK.item_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSTOCKITEM.item_idColumn}, false);
            this.Relations.Add(this.relationPK_STPOSITEM_STSTOCKITEM1);
            this.relationPK_STBILL_STBILLITEMS = new global::System.Data.DataRelation("PK_STBILL_STBILLITEMS", new global::System.Data.DataColumn[] {
                        this.tableSTBILL.bill_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTBILLITEMS.bill_idColumn}, false);
            this.Relations.Add(this.relationPK_STBILL_STBILLITEMS);
            this.relationFK__STSALESOR__sales__376FA2C5 = new global::System.Data.DataRelation("FK__STSALESOR__sales__376FA2C5", new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDER.salesorder_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERITEM.salesorder_idColumn}, false);
            this.Relations.Add(this.relationFK__STSALESOR__sales__376FA2C5);
            this.relationFK__STSALESOR__order__72B06424 = new global::System.Data.DataRelation("FK__STSALESOR__order__72B06424", new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERSTATUS.status_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDER.order_status_idColumn}, false);
            this.Relations.Add(this.relationFK__STSALESOR__order__72B06424);
            this.relationFK__STSALESOR__next___7680F508 = new global::System.Data.DataRelation("FK__STSALESOR__next___7680F508", new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERSTATUS.status_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERSTATUSFLOW.next_status_idColumn}, false);
            this.Relations.Add(this.relationFK__STSALESOR__next___7680F508);
            this.relationFK__STSALESOR__statu__758CD0CF = new global::System.Data.DataRelation("FK__STSALESOR__statu__758CD0CF", new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERSTATUS.status_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERSTATUSFLOW.status_idColumn}, false);
            this.Relations.Add(this.relationFK__STSALESOR__statu__758CD0CF);
            this.relationFK_STSALESORDER_origin = new global::System.Data.DataRelation("FK_STSALESORDER_origin", new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDERORIGIN.origin_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSALESORDER.order_origin_idColumn}, false);
            this.Relations.Add(this.relationFK_STSALESORDER_origin);
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSGROUP() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSLAYOUT() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSLAYOUTGROUP() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSLAYOUTGROUPITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSPOINT() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSROOM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSTABLE() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSTABLEITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTREVENUEREPORT() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTREVENUE() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTMONEY() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICE() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICELINE() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSITEMINFO() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTPOSITEMSUBITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSTOCKHISTORY() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICEPAYMENT() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICERELATION() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICESTATUS() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICEHISTORY() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTTRANSACTION() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTBALANCE() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTORDER() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTORDERITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSTOCK() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTCOUPON() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTVOUCHER() {
            return false;
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSTOCKITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTINVOICERELATIONOWNER() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTBILL() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTBILLITEMS() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSALESORDER() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSALESORDERITEM() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSALESORDERSTATUS() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSALESORDERSTATUSFLOW() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSALESORDERHISTORY() {
            return false;
        }
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private bool ShouldSerializeSTSALESORDERORIGIN() {
            return false;
        }

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void SchemaChanged(object sender, global::System.ComponentModel.CollectionChangeEventArgs e) {
            if ((e.Action == global::System.ComponentModel.CollectionChangeAction.Remove)) {
                this.InitVars();
            }
        }
    }
}

#pragma warning restore 1591
