/*
 * Holds a strongly typed DataSet whose private fields cache the typed DataTable and DataRelation
 * objects stored in the base DataSet's Tables and Relations collections. The public table
 * properties only return those cached fields and never look anything up themselves, so they
 * reflect whatever InitVars last stored. InitVars rebinds every field by name: first each table
 * from base.Tables, optionally asking each table it finds to run its own InitVars, and then each
 * relation from the Relations collection. Code that adds, removes or replaces tables or relations
 * must call InitVars afterwards, or the properties keep returning the old objects or null.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System.Data;
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLPos : DataSet {
        /// <summary>
        /// Cached reference to the table registered under the name "STPOSGROUP". Like every table
        /// field here, it is written only by InitVars in this file. It stays null until InitVars
        /// runs, or if the collection holds no table with that name.
        /// </summary>
        private STPOSGROUPDataTable tableSTPOSGROUP;
        
        /// <summary>
        /// Table fields, table properties and InitVars lookup blocks follow the same sequence. When
        /// a table is added, all three need an entry, because a field with no InitVars block is
        /// never assigned and its property keeps returning null.
        /// </summary>
        private STPOSITEMDataTable tableSTPOSITEM;

        private STPOSLAYOUTDataTable tableSTPOSLAYOUT;

        private STPOSLAYOUTGROUPDataTable tableSTPOSLAYOUTGROUP;

        private STPOSLAYOUTGROUPITEMDataTable tableSTPOSLAYOUTGROUPITEM;

        private STPOSPOINTDataTable tableSTPOSPOINT;

        private STPOSROOMDataTable tableSTPOSROOM;

        private STPOSTABLEDataTable tableSTPOSTABLE;

        private STPOSTABLEITEMDataTable tableSTPOSTABLEITEM;

        private STREVENUEREPORTDataTable tableSTREVENUEREPORT;

        private STREVENUEDataTable tableSTREVENUE;

        private STMONEYDataTable tableSTMONEY;

        private STINVOICEDataTable tableSTINVOICE;

        private STINVOICELINEDataTable tableSTINVOICELINE;

        private STPOSITEMINFODataTable tableSTPOSITEMINFO;

        private STPOSITEMSUBITEMDataTable tableSTPOSITEMSUBITEM;

        private STSTOCKHISTORYDataTable tableSTSTOCKHISTORY;

        private STINVOICEPAYMENTDataTable tableSTINVOICEPAYMENT;

        private STINVOICERELATIONDataTable tableSTINVOICERELATION;
        
        /// <summary>
        /// A status table is bound only as a table, and no relation field below refers to it by
        /// name. Any link between it and the invoice rows is therefore not reachable through a
        /// cached relation here.
        /// </summary>
        private STINVOICESTATUSDataTable tableSTINVOICESTATUS;
        
        private STINVOICEHISTORYDataTable tableSTINVOICEHISTORY;

        private STTRANSACTIONDataTable tableSTTRANSACTION;

        private STBALANCEDataTable tableSTBALANCE;

        private STORDERDataTable tableSTORDER;

        private STORDERITEMDataTable tableSTORDERITEM;

        private STSTOCKDataTable tableSTSTOCK;

        private STCOUPONDataTable tableSTCOUPON;

        private STVOUCHERDataTable tableSTVOUCHER;

        private STSTOCKITEMDataTable tableSTSTOCKITEM;

        private STINVOICERELATIONOWNERDataTable tableSTINVOICERELATIONOWNER;

        private STBILLDataTable tableSTBILL;

        private STBILLITEMSDataTable tableSTBILLITEMS;

        private STSALESORDERDataTable tableSTSALESORDER;

        private STSALESORDERITEMDataTable tableSTSALESORDERITEM;

        private STSALESORDERSTATUSDataTable tableSTSALESORDERSTATUS;

        private STSALESORDERSTATUSFLOWDataTable tableSTSALESORDERSTATUSFLOW;

        private STSALESORDERHISTORYDataTable tableSTSALESORDERHISTORY;

        /// <summary>
        /// Last table field declared. InitVars also reads STSALESORDERORIGIN last among the tables,
        /// just before the relation lookups start.
        /// </summary>
        private STSALESORDERORIGINDataTable tableSTSALESORDERORIGIN;

        /// <summary>
        /// Relation fields cache DataRelation objects taken from the Relations collection by name,
        /// and none of them has a public accessor in this file. Being private, they are reachable
        /// only from members of this partial class. Fields starting with an underscore stand for
        /// relation names that contain a dollar sign, which a C# identifier cannot hold; for
        /// example, the key "STPOSLAYOUTGROUP$STPOSGROUPSTPOSLAYOUTGROUP" is stored in
        /// _relationSTPOSLAYOUTGROUP_STPOSGROUPSTPOSLAYOUTGROUP.
        /// </summary>
        private global::System.Data.DataRelation _relationSTPOSLAYOUTGROUP_STPOSGROUPSTPOSLAYOUTGROUP;

        private global::System.Data.DataRelation _relationSTPOSLAYOUTGROUP_STPOSLAYOUTSTPOSLAYOUTGROUP;

        private global::System.Data.DataRelation _relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM;

        private global::System.Data.DataRelation _relationSTPOSLAYOUTGROUPITEM_STPOSLAYOUTGROUPSTPOSLAYOUTGROUPITEM;

        /// <summary>
        /// From this field on, relation names carry no dollar sign, so each field name is simply
        /// "relation" followed by the exact relation name used as the lookup key.
        /// </summary>
        private global::System.Data.DataRelation relationFK_STPOSTABLE_STPOSROOM;

        private global::System.Data.DataRelation relationFK_STPOSTABLEITEM_STPOSITEM;

        private global::System.Data.DataRelation relationFK_STPOSTABLEITEM_STPOSTABLE;

        /// <summary>
        /// Two separate relation fields are kept whose names differ only by a trailing 1. They are
        /// distinct entries in the Relations collection, and each is looked up under its own exact
        /// name.
        /// </summary>
        private global::System.Data.DataRelation relationFK_STPOSITEM_STREVENUE1;

        private global::System.Data.DataRelation relationFK_STPOSITEM_STREVENUE;

        private global::System.Data.DataRelation relationPK_STINVOICE_STINVOICELINE;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STPOSITEMINFO;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STPOSITEMSUBITEM;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STPOSITEMSUBITEM2;

        private global::System.Data.DataRelation relationPK_STPOSGROUP_STPOSITEM;

        private global::System.Data.DataRelation relationPK_STINVOICE_STINVOICEPAYMENT;

        private global::System.Data.DataRelation relationPK_STINVOICERELATION_STINVOICE;
        
        private global::System.Data.DataRelation relationFK_STINVOICEHISTORY_STINVOICE;

        /// <summary>
        /// The lookup key for this field must match the registered relation name character for
        /// character, including its suffix. If either side is renamed, the lookup returns null and
        /// the field stays null.
        /// </summary>
        private global::System.Data.DataRelation relationFK__STORDERIT__order__0E4FC1DC;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STSTOCK;

        /// <summary>
        /// Like the other fields ending in 1 or 21, this one is bound under its own key,
        /// independently of the similarly named field declared earlier. Either field can end up
        /// null without affecting the other.
        /// </summary>
        private global::System.Data.DataRelation _relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM1;

        private global::System.Data.DataRelation relationFK_STPOSTABLEITEM_STPOSITEM1;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STPOSITEMINFO1;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STPOSITEMSUBITEM1;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STPOSITEMSUBITEM21;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STSTOCKITEM;

        private global::System.Data.DataRelation relationFK_STINVOICERELATION_STINVOICERELATIONOWNER;

        private global::System.Data.DataRelation relationPK_STPOSITEM_STSTOCKITEM1;
        
        private global::System.Data.DataRelation relationPK_STBILL_STBILLITEMS;

        private global::System.Data.DataRelation relationFK__STSALESOR__sales__376FA2C5;

        private global::System.Data.DataRelation relationFK__STSALESOR__order__72B06424;

        private global::System.Data.DataRelation relationFK__STSALESOR__next___7680F508;

        private global::System.Data.DataRelation relationFK__STSALESOR__statu__758CD0CF;

        /// <summary>
        /// Last relation field, and the last relation InitVars assigns before it returns.
        /// </summary>
        private global::System.Data.DataRelation relationFK_STSALESORDER_origin;

        /// <summary>
        /// Each table property is a plain read of its cached field and performs no lookup. It
        /// returns null before InitVars has run. If the collection entry is replaced without a
        /// later InitVars call, it keeps returning the previous table object.
        /// </summary>
        public STPOSGROUPDataTable STPOSGROUP => tableSTPOSGROUP;

        public STPOSITEMDataTable STPOSITEM => tableSTPOSITEM;

        public STPOSLAYOUTDataTable STPOSLAYOUT => tableSTPOSLAYOUT;

        public STPOSLAYOUTGROUPDataTable STPOSLAYOUTGROUP => tableSTPOSLAYOUTGROUP;

        public STPOSLAYOUTGROUPITEMDataTable STPOSLAYOUTGROUPITEM => tableSTPOSLAYOUTGROUPITEM;

        public STPOSPOINTDataTable STPOSPOINT => tableSTPOSPOINT;

        public STPOSROOMDataTable STPOSROOM => tableSTPOSROOM;

        public STPOSTABLEDataTable STPOSTABLE => tableSTPOSTABLE;

        public STPOSTABLEITEMDataTable STPOSTABLEITEM => tableSTPOSTABLEITEM;

        public STREVENUEREPORTDataTable STREVENUEREPORT => tableSTREVENUEREPORT;

        public STREVENUEDataTable STREVENUE => tableSTREVENUE;

        public STMONEYDataTable STMONEY => tableSTMONEY;

        public STINVOICEDataTable STINVOICE => tableSTINVOICE;

        public STINVOICELINEDataTable STINVOICELINE => tableSTINVOICELINE;

        public STPOSITEMINFODataTable STPOSITEMINFO => tableSTPOSITEMINFO;

        public STPOSITEMSUBITEMDataTable STPOSITEMSUBITEM => tableSTPOSITEMSUBITEM;

        public STSTOCKHISTORYDataTable STSTOCKHISTORY => tableSTSTOCKHISTORY;

        public STINVOICEPAYMENTDataTable STINVOICEPAYMENT => tableSTINVOICEPAYMENT;

        public STINVOICERELATIONDataTable STINVOICERELATION => tableSTINVOICERELATION;

        public STINVOICESTATUSDataTable STINVOICESTATUS => tableSTINVOICESTATUS;

        public STINVOICEHISTORYDataTable STINVOICEHISTORY => tableSTINVOICEHISTORY;

        public STTRANSACTIONDataTable STTRANSACTION => tableSTTRANSACTION;

        public STBALANCEDataTable STBALANCE => tableSTBALANCE;

        public STORDERDataTable STORDER => tableSTORDER;

        public STORDERITEMDataTable STORDERITEM => tableSTORDERITEM;

        public STSTOCKDataTable STSTOCK => tableSTSTOCK;

        public STCOUPONDataTable STCOUPON => tableSTCOUPON;

        public STVOUCHERDataTable STVOUCHER => tableSTVOUCHER;

        public STSTOCKITEMDataTable STSTOCKITEM => tableSTSTOCKITEM;

        public STINVOICERELATIONOWNERDataTable STINVOICERELATIONOWNER => tableSTINVOICERELATIONOWNER;

        public STBILLDataTable STBILL => tableSTBILL;

        public STBILLITEMSDataTable STBILLITEMS => tableSTBILLITEMS;

        public STSALESORDERDataTable STSALESORDER => tableSTSALESORDER;

        public STSALESORDERITEMDataTable STSALESORDERITEM => tableSTSALESORDERITEM;

        public STSALESORDERSTATUSDataTable STSALESORDERSTATUS => tableSTSALESORDERSTATUS;

        public STSALESORDERSTATUSFLOWDataTable STSALESORDERSTATUSFLOW => tableSTSALESORDERSTATUSFLOW;

        public STSALESORDERHISTORYDataTable STSALESORDERHISTORY => tableSTSALESORDERHISTORY;

        public STSALESORDERORIGINDataTable STSALESORDERORIGIN => tableSTSALESORDERORIGIN;

        /// <summary>
        /// Hides DataSet.Tables with the new modifier but returns the same base collection. Reading
        /// through a DataSet reference or a DLPos reference therefore gives the same tables; only
        /// the member the compiler binds to differs.
        /// </summary>
        public new global::System.Data.DataTableCollection Tables => base.Tables;

        /// <summary>
        /// Also returns the base collection unchanged. InitVars reads relations through this
        /// property but reads tables through base.Tables directly, and both paths reach the
        /// collections the DataSet itself owns.
        /// </summary>
        public new global::System.Data.DataRelationCollection Relations => base.Relations;

        /// <summary>
        /// Rebinds every cached field from the collections by name. With initTable false it still
        /// reassigns all table and relation fields and only skips the per-table InitVars calls.
        /// With true, each table it finds is asked to run its own InitVars right after being
        /// stored. Being internal, the method can be called only from within this assembly.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars(bool initTable) {
            // The indexer returns null when no table has this name, which leaves the field null.
            // If a table is registered under this name with a different type, the explicit cast
            // throws InvalidCastException and aborts the rest of the method, so every later field
            // keeps its previous value.
            tableSTPOSGROUP = ((STPOSGROUPDataTable)(base.Tables["STPOSGROUP"]));
            // Example: InitVars(false) on a set that contains STPOSGROUP stores the table and
            // makes no call on it. InitVars(true) stores it and then calls the table's own
            // InitVars.
            if ((initTable == true)) {
                // The null check keeps a missing table from raising a NullReferenceException. An
                // absent STPOSGROUP is therefore tolerated, and the remaining tables are still
                // processed.
                if ((tableSTPOSGROUP != null)) {
                    tableSTPOSGROUP.InitVars();
                }
            }
            // Each block reads the collection only under its own name and writes only its own
            // field, so the blocks do not depend on one another's results.
            tableSTPOSITEM = ((STPOSITEMDataTable)(base.Tables["STPOSITEM"]));
            if ((initTable == true)) {
                if ((tableSTPOSITEM != null)) {
                    tableSTPOSITEM.InitVars();
                }
            }
            tableSTPOSLAYOUT = ((STPOSLAYOUTDataTable)(base.Tables["STPOSLAYOUT"]));
            if ((initTable == true)) {
                if ((tableSTPOSLAYOUT != null)) {
                    tableSTPOSLAYOUT.InitVars();
                }
            }
            tableSTPOSLAYOUTGROUP = ((STPOSLAYOUTGROUPDataTable)(base.Tables["STPOSLAYOUTGROUP"]));
            if ((initTable == true)) {
                if ((tableSTPOSLAYOUTGROUP != null)) {
                    tableSTPOSLAYOUTGROUP.InitVars();
                }
            }
            tableSTPOSLAYOUTGROUPITEM = ((STPOSLAYOUTGROUPITEMDataTable)(base.Tables["STPOSLAYOUTGROUPITEM"]));
            if ((initTable == true)) {
                if ((tableSTPOSLAYOUTGROUPITEM != null)) {
                    tableSTPOSLAYOUTGROUPITEM.InitVars();
                }
            }
            tableSTPOSPOINT = ((STPOSPOINTDataTable)(base.Tables["STPOSPOINT"]));
            if ((initTable == true)) {
                if ((tableSTPOSPOINT != null)) {
                    tableSTPOSPOINT.InitVars();
                }
            }
            tableSTPOSROOM = ((STPOSROOMDataTable)(base.Tables["STPOSROOM"]));
            if ((initTable == true)) {
                if ((tableSTPOSROOM != null)) {
                    tableSTPOSROOM.InitVars();
                }
            }
            tableSTPOSTABLE = ((STPOSTABLEDataTable)(base.Tables["STPOSTABLE"]));
            if ((initTable == true)) {
                if ((tableSTPOSTABLE != null)) {
                    tableSTPOSTABLE.InitVars();
                }
            }
            tableSTPOSTABLEITEM = ((STPOSTABLEITEMDataTable)(base.Tables["STPOSTABLEITEM"]));
            if ((initTable == true)) {
                if ((tableSTPOSTABLEITEM != null)) {
                    tableSTPOSTABLEITEM.InitVars();
                }
            }
            tableSTREVENUEREPORT = ((STREVENUEREPORTDataTable)(base.Tables["STREVENUEREPORT"]));
            if ((initTable == true)) {
                if ((tableSTREVENUEREPORT != null)) {
                    tableSTREVENUEREPORT.InitVars();
                }
            }
            tableSTREVENUE = ((STREVENUEDataTable)(base.Tables["STREVENUE"]));
            if ((initTable == true)) {
                if ((tableSTREVENUE != null)) {
                    tableSTREVENUE.InitVars();
                }
            }
            tableSTMONEY = ((STMONEYDataTable)(base.Tables["STMONEY"]));
            if ((initTable == true)) {
                if ((tableSTMONEY != null)) {
                    tableSTMONEY.InitVars();
                }
            }
            // The invoice table is bound here, before STINVOICELINE and STINVOICEPAYMENT.
            // Relations between these tables are not resolved until after every table block has
            // finished.
            tableSTINVOICE = ((STINVOICEDataTable)(base.Tables["STINVOICE"]));
            if ((initTable == true)) {
                if ((tableSTINVOICE != null)) {
                    tableSTINVOICE.InitVars();
                }
            }
            tableSTINVOICELINE = ((STINVOICELINEDataTable)(base.Tables["STINVOICELINE"]));
            if ((initTable == true)) {
                if ((tableSTINVOICELINE != null)) {
                    tableSTINVOICELINE.InitVars();
                }
            }
            tableSTPOSITEMINFO = ((STPOSITEMINFODataTable)(base.Tables["STPOSITEMINFO"]));
            if ((initTable == true)) {
                if ((tableSTPOSITEMINFO != null)) {
                    tableSTPOSITEMINFO.InitVars();
                }
            }
            tableSTPOSITEMSUBITEM = ((STPOSITEMSUBITEMDataTable)(base.Tables["STPOSITEMSUBITEM"]));
            if ((initTable == true)) {
                if ((tableSTPOSITEMSUBITEM != null)) {
                    tableSTPOSITEMSUBITEM.InitVars();
                }
            }
            tableSTSTOCKHISTORY = ((STSTOCKHISTORYDataTable)(base.Tables["STSTOCKHISTORY"]));
            if ((initTable == true)) {
                if ((tableSTSTOCKHISTORY != null)) {
                    tableSTSTOCKHISTORY.InitVars();
                }
            }
            tableSTINVOICEPAYMENT = ((STINVOICEPAYMENTDataTable)(base.Tables["STINVOICEPAYMENT"]));
            if ((initTable == true)) {
                if ((tableSTINVOICEPAYMENT != null)) {
                    tableSTINVOICEPAYMENT.InitVars();
                }
            }
            tableSTINVOICERELATION = ((STINVOICERELATIONDataTable)(base.Tables["STINVOICERELATION"]));
            if ((initTable == true)) {
                if ((tableSTINVOICERELATION != null)) {
                    tableSTINVOICERELATION.InitVars();
                }
            }
            tableSTINVOICESTATUS = ((STINVOICESTATUSDataTable)(base.Tables["STINVOICESTATUS"]));
            if ((initTable == true)) {
                if ((tableSTINVOICESTATUS != null)) {
                    tableSTINVOICESTATUS.InitVars();
                }
            }
            // A null STINVOICEHISTORY is skipped by the inner check just like any other table,
            // while the relation field named after it is still looked up later on its own.
            tableSTINVOICEHISTORY = ((STINVOICEHISTORYDataTable)(base.Tables["STINVOICEHISTORY"]));
            if ((initTable == true)) {
                if ((tableSTINVOICEHISTORY != null)) {
                    tableSTINVOICEHISTORY.InitVars();
                }
            }
            tableSTTRANSACTION = ((STTRANSACTIONDataTable)(base.Tables["STTRANSACTION"]));
            if ((initTable == true)) {
                if ((tableSTTRANSACTION != null)) {
                    tableSTTRANSACTION.InitVars();
                }
            }
            tableSTBALANCE = ((STBALANCEDataTable)(base.Tables["STBALANCE"]));
            if ((initTable == true)) {
                if ((tableSTBALANCE != null)) {
                    tableSTBALANCE.InitVars();
                }
            }
            tableSTORDER = ((STORDERDataTable)(base.Tables["STORDER"]));
            if ((initTable == true)) {
                if ((tableSTORDER != null)) {
                    tableSTORDER.InitVars();
                }
            }
            tableSTORDERITEM = ((STORDERITEMDataTable)(base.Tables["STORDERITEM"]));
            if ((initTable == true)) {
                if ((tableSTORDERITEM != null)) {
                    tableSTORDERITEM.InitVars();
                }
            }
            tableSTSTOCK = ((STSTOCKDataTable)(base.Tables["STSTOCK"]));
            if ((initTable == true)) {
                if ((tableSTSTOCK != null)) {
                    tableSTSTOCK.InitVars();
                }
            }
            tableSTCOUPON = ((STCOUPONDataTable)(base.Tables["STCOUPON"]));
            if ((initTable == true)) {
                if ((tableSTCOUPON != null)) {
                    tableSTCOUPON.InitVars();
                }
            }
            tableSTVOUCHER = ((STVOUCHERDataTable)(base.Tables["STVOUCHER"]));
            if ((initTable == true)) {
                if ((tableSTVOUCHER != null)) {
                    tableSTVOUCHER.InitVars();
                }
            }
            tableSTSTOCKITEM = ((STSTOCKITEMDataTable)(base.Tables["STSTOCKITEM"]));
            if ((initTable == true)) {
                if ((tableSTSTOCKITEM != null)) {
                    tableSTSTOCKITEM.InitVars();
                }
            }
            // The owner table is bound after STINVOICERELATION even though a relation links the
            // two. Table order here does not matter, because relations are read from the
            // collection rather than built from these fields.
            tableSTINVOICERELATIONOWNER = ((STINVOICERELATIONOWNERDataTable)(base.Tables["STINVOICERELATIONOWNER"]));
            if ((initTable == true)) {
                if ((tableSTINVOICERELATIONOWNER != null)) {
                    tableSTINVOICERELATIONOWNER.InitVars();
                }
            }
            tableSTBILL = ((STBILLDataTable)(base.Tables["STBILL"]));
            if ((initTable == true)) {
                if ((tableSTBILL != null)) {
                    tableSTBILL.InitVars();
                }
            }
            tableSTBILLITEMS = ((STBILLITEMSDataTable)(base.Tables["STBILLITEMS"]));
            if ((initTable == true)) {
                if ((tableSTBILLITEMS != null)) {
                    tableSTBILLITEMS.InitVars();
                }
            }
            tableSTSALESORDER = ((STSALESORDERDataTable)(base.Tables["STSALESORDER"]));
            if ((initTable == true)) {
                if ((tableSTSALESORDER != null)) {
                    tableSTSALESORDER.InitVars();
                }
            }
            tableSTSALESORDERITEM = ((STSALESORDERITEMDataTable)(base.Tables["STSALESORDERITEM"]));
            if ((initTable == true)) {
                if ((tableSTSALESORDERITEM != null)) {
                    tableSTSALESORDERITEM.InitVars();
                }
            }
            tableSTSALESORDERSTATUS = ((STSALESORDERSTATUSDataTable)(base.Tables["STSALESORDERSTATUS"]));
            if ((initTable == true)) {
                if ((tableSTSALESORDERSTATUS != null)) {
                    tableSTSALESORDERSTATUS.InitVars();
                }
            }
            tableSTSALESORDERSTATUSFLOW = ((STSALESORDERSTATUSFLOWDataTable)(base.Tables["STSALESORDERSTATUSFLOW"]));
            if ((initTable == true)) {
                if ((tableSTSALESORDERSTATUSFLOW != null)) {
                    tableSTSALESORDERSTATUSFLOW.InitVars();
                }
            }
            tableSTSALESORDERHISTORY = ((STSALESORDERHISTORYDataTable)(base.Tables["STSALESORDERHISTORY"]));
            if ((initTable == true)) {
                if ((tableSTSALESORDERHISTORY != null)) {
                    tableSTSALESORDERHISTORY.InitVars();
                }
            }
            // Last table block. Once it finishes, every table field holds either its table or
            // null, and none of the relation lookups that follow read these fields.
            tableSTSALESORDERORIGIN = ((STSALESORDERORIGINDataTable)(base.Tables["STSALESORDERORIGIN"]));
            if ((initTable == true)) {
                if ((tableSTSALESORDERORIGIN != null)) {
                    tableSTSALESORDERORIGIN.InitVars();
                }
            }
            // Relation lookups go through the Relations property declared above, which returns
            // base.Relations. A key with no registered relation yields null rather than throwing,
            // so a misspelled key surfaces later as a null relation field, not here.
            _relationSTPOSLAYOUTGROUP_STPOSGROUPSTPOSLAYOUTGROUP = Relations["STPOSLAYOUTGROUP$STPOSGROUPSTPOSLAYOUTGROUP"];
            _relationSTPOSLAYOUTGROUP_STPOSLAYOUTSTPOSLAYOUTGROUP = Relations["STPOSLAYOUTGROUP$STPOSLAYOUTSTPOSLAYOUTGROUP"];
            _relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM = Relations["STPOSLAYOUTGROUPITEM$STPOSITEMSTPOSLAYOUTGROUPITEM"];
            _relationSTPOSLAYOUTGROUPITEM_STPOSLAYOUTGROUPSTPOSLAYOUTGROUPITEM = Relations["STPOSLAYOUTGROUPITEM$STPOSLAYOUTGROUPSTPOSLAYOUTGROUPITEM"];
            // A non-null result only means a relation with this exact name exists in the
            // collection. Nothing here checks which tables or columns it connects.
            relationFK_STPOSTABLE_STPOSROOM = Relations["FK_STPOSTABLE_STPOSROOM"];
            relationFK_STPOSTABLEITEM_STPOSITEM = Relations["FK_STPOSTABLEITEM_STPOSITEM"];
            relationFK_STPOSTABLEITEM_STPOSTABLE = Relations["FK_STPOSTABLEITEM_STPOSTABLE"];
            // The two STREVENUE relations are fetched by separate keys, one ending in 1 and one
            // without, and each is stored in its own field.
            relationFK_STPOSITEM_STREVENUE1 = Relations["FK_STPOSITEM_STREVENUE1"];
            relationFK_STPOSITEM_STREVENUE = Relations["FK_STPOSITEM_STREVENUE"];
            relationPK_STINVOICE_STINVOICELINE = Relations["PK_STINVOICE_STINVOICELINE"];
            relationPK_STPOSITEM_STPOSITEMINFO = Relations["PK_STPOSITEM_STPOSITEMINFO"];
            relationPK_STPOSITEM_STPOSITEMSUBITEM = Relations["PK_STPOSITEM_STPOSITEMSUBITEM"];
            relationPK_STPOSITEM_STPOSITEMSUBITEM2 = Relations["PK_STPOSITEM_STPOSITEMSUBITEM2"];
            relationPK_STPOSGROUP_STPOSITEM = Relations["PK_STPOSGROUP_STPOSITEM"];
            relationPK_STINVOICE_STINVOICEPAYMENT = Relations["PK_STINVOICE_STINVOICEPAYMENT"];
            relationPK_STINVOICERELATION_STINVOICE = Relations["PK_STINVOICERELATION_STINVOICE"];
            relationFK_STINVOICEHISTORY_STINVOICE= Relations["FK_STINVOICEHISTORY_STINVOICE"];
            relationFK__STORDERIT__order__0E4FC1DC = Relations["FK__STORDERIT__order__0E4FC1DC"];
            relationPK_STPOSITEM_STSTOCK = Relations["PK_STPOSITEM_STSTOCK"];
            // This key ends in 1 and is distinct from the key used for
            // _relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM above, so the two fields
            // are set independently.
            _relationSTPOSLAYOUTGROUPITEM_STPOSITEMSTPOSLAYOUTGROUPITEM1 = Relations["STPOSLAYOUTGROUPITEM$STPOSITEMSTPOSLAYOUTGROUPITEM1"];
            relationFK_STPOSTABLEITEM_STPOSITEM1 = Relations["FK_STPOSTABLEITEM_STPOSITEM1"];
            relationPK_STPOSITEM_STPOSITEMINFO1 = Relations["PK_STPOSITEM_STPOSITEMINFO1"];
            relationPK_STPOSITEM_STPOSITEMSUBITEM1 = Relations["PK_STPOSITEM_STPOSITEMSUBITEM1"];
            // The key ends in 21, which is separate from the "2" key bound earlier for
            // relationPK_STPOSITEM_STPOSITEMSUBITEM2. Matching each field to its exact key keeps
            // the two from being swapped.
            relationPK_STPOSITEM_STPOSITEMSUBITEM21 = Relations["PK_STPOSITEM_STPOSITEMSUBITEM21"];
            relationPK_STPOSITEM_STSTOCKITEM = Relations["PK_STPOSITEM_STSTOCKITEM"];
            relationFK_STINVOICERELATION_STINVOICERELATIONOWNER = Relations["FK_STINVOICERELATION_STINVOICERELATIONOWNER"];
            relationPK_STPOSITEM_STSTOCKITEM1 = Relations["PK_STPOSITEM_STSTOCKITEM1"];
            // Bill relations are bound after all the stock and invoice relations, but as with the
            // tables, the order of these assignments does not change what each field receives.
            relationPK_STBILL_STBILLITEMS = Relations["PK_STBILL_STBILLITEMS"];
            relationFK__STSALESOR__sales__376FA2C5 = Relations["FK__STSALESOR__sales__376FA2C5"];
            relationFK__STSALESOR__order__72B06424 = Relations["FK__STSALESOR__order__72B06424"];
            relationFK__STSALESOR__next___7680F508 = Relations["FK__STSALESOR__next___7680F508"];
            relationFK__STSALESOR__statu__758CD0CF = Relations["FK__STSALESOR__statu__758CD0CF"];
            // After this last assignment InitVars returns without checking any field. A missing
            // table or relation only shows up when code later dereferences the null field.
            relationFK_STSALESORDER_origin = Relations["FK_STSALESORDER_origin"];
        }
    }
}

#pragma warning restore 1591
