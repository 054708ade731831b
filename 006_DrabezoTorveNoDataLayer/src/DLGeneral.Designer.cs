#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLGeneral : global::System.Data.DataSet
    {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
            if ((this.DetermineSchemaSerializationMode(reader) == global::System.Data.SchemaSerializationMode.IncludeSchema)) {
                this.Reset();
                global::System.Data.DataSet ds = new global::System.Data.DataSet();
                ds.ReadXml(reader);
                if ((ds.Tables["STLAYOUT"] != null)) {
                    base.Tables.Add(new STLAYOUTDataTable(ds.Tables["STLAYOUT"]));
                }
                if ((ds.Tables["STLOGGING"] != null)) {
                    base.Tables.Add(new STLOGGINGDataTable(ds.Tables["STLOGGING"]));
                }
                if ((ds.Tables["STPARAMETER"] != null)) {
                    base.Tables.Add(new STPARAMETERDataTable(ds.Tables["STPARAMETER"]));
                }
                if ((ds.Tables["STPAY"] != null)) {
                    base.Tables.Add(new STPAYDataTable(ds.Tables["STPAY"]));
                }
                if ((ds.Tables["STCLIENTDISPLAY"] != null)) {
                    base.Tables.Add(new STCLIENTDISPLAYDataTable(ds.Tables["STCLIENTDISPLAY"]));
                }
                if ((ds.Tables["STDBPROFILE"] != null)) {
                    base.Tables.Add(new STDBPROFILEDataTable(ds.Tables["STDBPROFILE"]));
                }
                if ((ds.Tables["STGUILANG"] != null)) {
                    base.Tables.Add(new STGUILANGDataTable(ds.Tables["STGUILANG"]));
                }
                if ((ds.Tables["STGUIRESOURCES"] != null)) {
                    base.Tables.Add(new STGUIRESOURCESDataTable(ds.Tables["STGUIRESOURCES"]));
                }
                if ((ds.Tables["STEMAIL"] != null)) {
                    base.Tables.Add(new STEMAILDataTable(ds.Tables["STEMAIL"]));
                }
                if ((ds.Tables["STEMAILLANG"] != null)) {
                    base.Tables.Add(new STEMAILLANGDataTable(ds.Tables["STEMAILLANG"]));
                }
                if ((ds.Tables["databases"] != null)) {
                    base.Tables.Add(new databasesDataTable(ds.Tables["databases"]));
                }
                if ((ds.Tables["STMEMBERQUICKPICK"] != null)) {
                    base.Tables.Add(new STMEMBERQUICKPICKDataTable(ds.Tables["STMEMBERQUICKPICK"]));
                }
                if ((ds.Tables["STTRENDS"] != null)) {
                    base.Tables.Add(new STTRENDSDataTable(ds.Tables["STTRENDS"]));
                }
                if ((ds.Tables["STSERVICELOGGING"] != null)) {
                    base.Tables.Add(new STSERVICELOGGINGDataTable(ds.Tables["STSERVICELOGGING"]));
                }
                if ((ds.Tables["STREPORT"] != null)) {
                    base.Tables.Add(new STREPORTDataTable(ds.Tables["STREPORT"]));
                }
                if ((ds.Tables["STREPORTACCESS"] != null)) {
                    base.Tables.Add(new STREPORTACCESSDataTable(ds.Tables["STREPORTACCESS"]));
                }
                if ((ds.Tables["STDOCUMENT"] != null)) {
                    base.Tables.Add(new STDOCUMENTDataTable(ds.Tables["STDOCUMENT"]));
                }
                if ((ds.Tables["STCITY"] != null)) {
                    base.Tables.Add(new STCITYDataTable(ds.Tables["STCITY"]));
                }
                if ((ds.Tables["STPARAMETERHISTORY"] != null)) {
                    base.Tables.Add(new STPARAMETERHISTORYDataTable(ds.Tables["STPARAMETERHISTORY"]));
                }
                if ((ds.Tables["STCHANGELOG"] != null)) {
                    base.Tables.Add(new STCHANGELOGDataTable(ds.Tables["STCHANGELOG"]));
                }
                if ((ds.Tables["STCLIENTLOGGING"] != null)) {
                    base.Tables.Add(new STCLIENTLOGGINGDataTable(ds.Tables["STCLIENTLOGGING"]));
                }
                if ((ds.Tables["STHTML"] != null)) {
                    base.Tables.Add(new STHTMLDataTable(ds.Tables["STHTML"]));
                }
                if ((ds.Tables["STJOB"] != null)) {
                    base.Tables.Add(new STJOBDataTable(ds.Tables["STJOB"]));
                }
                if ((ds.Tables["STJOBLOG"] != null)) {
                    base.Tables.Add(new STJOBLOGDataTable(ds.Tables["STJOBLOG"]));
                }
                if ((ds.Tables["STEMAILFILE"] != null)) {
                    base.Tables.Add(new STEMAILFILEDataTable(ds.Tables["STEMAILFILE"]));
                }
                if ((ds.Tables["StoredProcedures"] != null)) {
                    base.Tables.Add(new StoredProceduresDataTable(ds.Tables["StoredProcedures"]));
                }
                if ((ds.Tables["STTOKEN"] != null)) {
                    base.Tables.Add(new STTOKENDataTable(ds.Tables["STTOKEN"]));
                }
                if ((ds.Tables["STCHIP"] != null)) {
                    base.Tables.Add(new STCHIPDataTable(ds.Tables["STCHIP"]));
                }
                if ((ds.Tables["STCODABOX"] != null)) {
                    base.Tables.Add(new STCODABOXDataTable(ds.Tables["STCODABOX"]));
                }
                if ((ds.Tables["STCLIENTSETTINGS"] != null)) {
                    base.Tables.Add(new STCLIENTSETTINGSDataTable(ds.Tables["STCLIENTSETTINGS"]));
                }
                if ((ds.Tables["STWEBPAGE"] != null)) {
                    base.Tables.Add(new STWEBPAGEDataTable(ds.Tables["STWEBPAGE"]));
                }
                if ((ds.Tables["STWEBSHOPPAGE"] != null)) {
                    base.Tables.Add(new STWEBSHOPPAGEDataTable(ds.Tables["STWEBSHOPPAGE"]));
                }
                if ((ds.Tables["STWEBSHOPPAGEITEM"] != null)) {
                    base.Tables.Add(new STWEBSHOPPAGEITEMDataTable(ds.Tables["STWEBSHOPPAGEITEM"]));
                }
                if ((ds.Tables["STAPP"] != null)) {
                    base.Tables.Add(new STAPPDataTable(ds.Tables["STAPP"]));
                }
                if ((ds.Tables["STQRCODE"] != null)) {
                    base.Tables.Add(new STQRCODEDataTable(ds.Tables["STQRCODE"]));
                }
                if ((ds.Tables["STPAYJOB"] != null)) {
                    base.Tables.Add(new STPAYJOBDataTable(ds.Tables["STPAYJOB"]));
                }
                if ((ds.Tables["STPAYOWNER"] != null)) {
                    base.Tables.Add(new STPAYOWNERDataTable(ds.Tables["STPAYOWNER"]));
                }
                if ((ds.Tables["STNOTIFICATION"] != null)) {
                    base.Tables.Add(new STNOTIFICATIONDataTable(ds.Tables["STNOTIFICATION"]));
                }
                if ((ds.Tables["STTRENDREVENUE"] != null)) {
                    base.Tables.Add(new STTRENDREVENUEDataTable(ds.Tables["STTRENDREVENUE"]));
                }
                if ((ds.Tables["STTRENDSUB"] != null)) {
                    base.Tables.Add(new STTRENDSUBDataTable(ds.Tables["STTRENDSUB"]));
                }
                if ((ds.Tables["STLOGIN"] != null)) {
                    base.Tables.Add(new STLOGINDataTable(ds.Tables["STLOGIN"]));
                }
                if ((ds.Tables["STDAY"] != null)) {
                    base.Tables.Add(new STDAYDataTable(ds.Tables["STDAY"]));
                }
                if ((ds.Tables["STCLUBACCESS"] != null)) {
                    base.Tables.Add(new STCLUBACCESSDataTable(ds.Tables["STCLUBACCESS"]));
                }
                if ((ds.Tables["STTRANS"] != null)) {
                    base.Tables.Add(new STTRANSDataTable(ds.Tables["STTRANS"]));
                }
                if ((ds.Tables["STDEVICEMANAGER"] != null)) {
                    base.Tables.Add(new STDEVICEMANAGERDataTable(ds.Tables["STDEVICEMANAGER"]));
                }
                if ((ds.Tables["STPONTO"] != null)) {
                    base.Tables.Add(new STPONTODataTable(ds.Tables["STPONTO"]));
                }
                if ((ds.Tables["STPONTOACCOUNT"] != null)) {
                    base.Tables.Add(new STPONTOACCOUNTDataTable(ds.Tables["STPONTOACCOUNT"]));
                }
                if ((ds.Tables["STCOMPANYPROFILE"] != null)) {
                    base.Tables.Add(new STCOMPANYPROFILEDataTable(ds.Tables["STCOMPANYPROFILE"]));
                }
                if ((ds.Tables["STWIDGET"] != null)) {
                    base.Tables.Add(new STWIDGETDataTable(ds.Tables["STWIDGET"]));
                }
                if ((ds.Tables["STWIDGETITEM"] != null)) {
                    base.Tables.Add(new STWIDGETITEMDataTable(ds.Tables["STWIDGETITEM"]));
                }
                if ((ds.Tables["STJOBTYPE"] != null)) {
                    base.Tables.Add(new STJOBTYPEDataTable(ds.Tables["STJOBTYPE"]));
                }
                if ((ds.Tables["STCLUBACCESSGATE"] != null)) {
                    base.Tables.Add(new STCLUBACCESSGATEDataTable(ds.Tables["STCLUBACCESSGATE"]));
                }
                if ((ds.Tables["STCLIENTDISPLAYPANEL"] != null)) {
                    base.Tables.Add(new STCLIENTDISPLAYPANELDataTable(ds.Tables["STCLIENTDISPLAYPANEL"]));
                }
                if ((ds.Tables["STCLIENTDISPLAYPANELITEM"] != null)) {
                    base.Tables.Add(new STCLIENTDISPLAYPANELITEMDataTable(ds.Tables["STCLIENTDISPLAYPANELITEM"]));
                }
                if ((ds.Tables["STCLIENTDISPLAYHELPITEM"] != null)) {
                    base.Tables.Add(new STCLIENTDISPLAYHELPITEMDataTable(ds.Tables["STCLIENTDISPLAYHELPITEM"]));
                }
                if ((ds.Tables["STAPIKEYLOGGING"] != null)) {
                    base.Tables.Add(new STAPIKEYLOGGINGDataTable(ds.Tables["STAPIKEYLOGGING"]));
                }
                if ((ds.Tables["STAPIKEY"] != null)) {
                    base.Tables.Add(new STAPIKEYDataTable(ds.Tables["STAPIKEY"]));
                }
                if ((ds.Tables["STIMAGE"] != null)) {
                    base.Tables.Add(new STIMAGEDataTable(ds.Tables["STIMAGE"]));
                }
                if ((ds.Tables["STCOUNTRY"] != null)) {
                    base.Tables.Add(new STCOUNTRYDataTable(ds.Tables["STCOUNTRY"]));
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
        internal void InitVars(bool initTable) {
            this.tableSTLAYOUT = ((STLAYOUTDataTable)(base.Tables["STLAYOUT"]));
            if ((initTable == true)) {
                if ((this.tableSTLAYOUT != null)) {
                    this.tableSTLAYOUT.InitVars();
                }
            }
            this.tableSTLOGGING = ((STLOGGINGDataTable)(base.Tables["STLOGGING"]));
            if ((initTable == true)) {
                if ((this.tableSTLOGGING != null)) {
                    this.tableSTLOGGING.InitVars();
                }
            }
            this.tableSTPARAMETER = ((STPARAMETERDataTable)(base.Tables["STPARAMETER"]));
            if ((initTable == true)) {
                if ((this.tableSTPARAMETER != null)) {
                    this.tableSTPARAMETER.InitVars();
                }
            }
            this.tableSTPAY = ((STPAYDataTable)(base.Tables["STPAY"]));
            if ((initTable == true)) {
                if ((this.tableSTPAY != null)) {
                    this.tableSTPAY.InitVars();
                }
            }
            this.tableSTCLIENTDISPLAY = ((STCLIENTDISPLAYDataTable)(base.Tables["STCLIENTDISPLAY"]));
            if ((initTable == true)) {
                if ((this.tableSTCLIENTDISPLAY != null)) {
                    this.tableSTCLIENTDISPLAY.InitVars();
                }
            }
            this.tableSTDBPROFILE = ((STDBPROFILEDataTable)(base.Tables["STDBPROFILE"]));
            if ((initTable == true)) {
                if ((this.tableSTDBPROFILE != null)) {
                    this.tableSTDBPROFILE.InitVars();
                }
            }
            this.tableSTGUILANG = ((STGUILANGDataTable)(base.Tables["STGUILANG"]));
            if ((initTable == true)) {
                if ((this.tableSTGUILANG != null)) {
                    this.tableSTGUILANG.InitVars();
                }
            }
            this.tableSTGUIRESOURCES = ((STGUIRESOURCESDataTable)(base.Tables["STGUIRESOURCES"]));
            if ((initTable == true)) {
                if ((this.tableSTGUIRESOURCES != null)) {
                    this.tableSTGUIRESOURCES.InitVars();
                }
            }
            this.tableSTEMAIL = ((STEMAILDataTable)(base.Tables["STEMAIL"]));
            if ((initTable == true)) {
                if ((this.tableSTEMAIL != null)) {
                    this.tableSTEMAIL.InitVars();
                }
            }
            this.tableSTEMAILLANG = ((STEMAILLANGDataTable)(base.Tables["STEMAILLANG"]));
            if ((initTable == true)) {
                if ((this.tableSTEMAILLANG != null)) {
                    this.tableSTEMAILLANG.InitVars();
                }
            }
            this.tabledatabases = ((databasesDataTable)(base.Tables["databases"]));
            if ((initTable == true)) {
                if ((this.tabledatabases != null)) {
                    this.tabledatabases.InitVars();
                }
            }
            this.tableSTMEMBERQUICKPICK = ((STMEMBERQUICKPICKDataTable)(base.Tables["STMEMBERQUICKPICK"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERQUICKPICK != null)) {
                    this.tableSTMEMBERQUICKPICK.InitVars();
                }
            }
            this.tableSTTRENDS = ((STTRENDSDataTable)(base.Tables["STTRENDS"]));
            if ((initTable == true)) {
                if ((this.tableSTTRENDS != null)) {
                    this.tableSTTRENDS.InitVars();
                }
            }
            this.tableSTSERVICELOGGING = ((STSERVICELOGGINGDataTable)(base.Tables["STSERVICELOGGING"]));
            if ((initTable == true)) {
                if ((this.tableSTSERVICELOGGING != null)) {
                    this.tableSTSERVICELOGGING.InitVars();
                }
            }
            this.tableSTREPORT = ((STREPORTDataTable)(base.Tables["STREPORT"]));
            if ((initTable == true)) {
                if ((this.tableSTREPORT != null)) {
                    this.tableSTREPORT.InitVars();
                }
            }
            this.tableSTREPORTACCESS = ((STREPORTACCESSDataTable)(base.Tables["STREPORTACCESS"]));
            if ((initTable == true)) {
                if ((this.tableSTREPORTACCESS != null)) {
                    this.tableSTREPORTACCESS.InitVars();
                }
            }
            this.tableSTDOCUMENT = ((STDOCUMENTDataTable)(base.Tables["STDOCUMENT"]));
            if ((initTable == true)) {
                if ((this.tableSTDOCUMENT != null)) {
                    this.tableSTDOCUMENT.InitVars();
                }
            }
            this.tableSTCITY = ((STCITYDataTable)(base.Tables["STCITY"]));
            if ((initTable == true)) {
                if ((this.tableSTCITY != null)) {
                    this.tableSTCITY.InitVars();
                }
            }
            this.tableSTPARAMETERHISTORY = ((STPARAMETERHISTORYDataTable)(base.Tables["STPARAMETERHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTPARAMETERHISTORY != null)) {
                    this.tableSTPARAMETERHISTORY.InitVars();
                }
            }
            this.tableSTCHANGELOG = ((STCHANGELOGDataTable)(base.Tables["STCHANGELOG"]));
            if ((initTable == true)) {
                if ((this.tableSTCHANGELOG != null)) {
                    this.tableSTCHANGELOG.InitVars();
                }
            }
            this.tableSTCLIENTLOGGING = ((STCLIENTLOGGINGDataTable)(base.Tables["STCLIENTLOGGING"]));
            if ((initTable == true)) {
                if ((this.tableSTCLIENTLOGGING != null)) {
                    this.tableSTCLIENTLOGGING.InitVars();
                }
            }
            this.tableSTHTML = ((STHTMLDataTable)(base.Tables["STHTML"]));
            if ((initTable == true)) {
                if ((this.tableSTHTML != null)) {
                    this.tableSTHTML.InitVars();
                }
            }
            this.tableSTJOB = ((STJOBDataTable)(base.Tables["STJOB"]));
            if ((initTable == true)) {
                if ((this.tableSTJOB != null)) {
                    this.tableSTJOB.InitVars();
                }
            }
            this.tableSTJOBLOG = ((STJOBLOGDataTable)(base.Tables["STJOBLOG"]));
            if ((initTable == true)) {
                if ((this.tableSTJOBLOG != null)) {
                    this.tableSTJOBLOG.InitVars();
                }
            }
            this.tableSTEMAILFILE = ((STEMAILFILEDataTable)(base.Tables["STEMAILFILE"]));
            if ((initTable == true)) {
                if ((this.tableSTEMAILFILE != null)) {
                    this.tableSTEMAILFILE.InitVars();
                }
            }
            this.tableStoredProcedures = ((StoredProceduresDataTable)(base.Tables["StoredProcedures"]));
            if ((initTable == true)) {
                if ((this.tableStoredProcedures != null)) {
                    this.tableStoredProcedures.InitVars();
                }
            }
            this.tableSTTOKEN = ((STTOKENDataTable)(base.Tables["STTOKEN"]));
            if ((initTable == true)) {
                if ((this.tableSTTOKEN != null)) {
                    this.tableSTTOKEN.InitVars();
                }
            }
            this.tableSTCHIP = ((STCHIPDataTable)(base.Tables["STCHIP"]));
            if ((initTable == true)) {
                if ((this.tableSTCHIP != null)) {
                    this.tableSTCHIP.InitVars();
                }
            }
            this.tableSTCODABOX = ((STCODABOXDataTable)(base.Tables["STCODABOX"]));
            if ((initTable == true)) {
                if ((this.tableSTCODABOX != null)) {
                    this.tableSTCODABOX.InitVars();
                }
            }
            this.tableSTCLIENTSETTINGS = ((STCLIENTSETTINGSDataTable)(base.Tables["STCLIENTSETTINGS"]));
            if ((initTable == true)) {
                if ((this.tableSTCLIENTSETTINGS != null)) {
                    this.tableSTCLIENTSETTINGS.InitVars();
                }
            }
            this.tableSTWEBPAGE = ((STWEBPAGEDataTable)(base.Tables["STWEBPAGE"]));
            if ((initTable == true)) {
                if ((this.tableSTWEBPAGE != null)) {
                    this.tableSTWEBPAGE.InitVars();
                }
            }
            this.tableSTWEBSHOPPAGE = ((STWEBSHOPPAGEDataTable)(base.Tables["STWEBSHOPPAGE"]));
            if ((initTable == true)) {
                if ((this.tableSTWEBSHOPPAGE != null)) {
                    this.tableSTWEBSHOPPAGE.InitVars();
                }
            }
            this.tableSTWEBSHOPPAGEITEM = ((STWEBSHOPPAGEITEMDataTable)(base.Tables["STWEBSHOPPAGEITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTWEBSHOPPAGEITEM != null)) {
                    this.tableSTWEBSHOPPAGEITEM.InitVars();
                }
            }
            this.tableSTAPP = ((STAPPDataTable)(base.Tables["STAPP"]));
            if ((initTable == true)) {
                if ((this.tableSTAPP != null)) {
                    this.tableSTAPP.InitVars();
                }
            }
            this.tableSTQRCODE = ((STQRCODEDataTable)(base.Tables["STQRCODE"]));
            if ((initTable == true)) {
                if ((this.tableSTQRCODE != null)) {
                    this.tableSTQRCODE.InitVars();
                }
            }
            this.tableSTPAYJOB = ((STPAYJOBDataTable)(base.Tables["STPAYJOB"]));
            if ((initTable == true)) {
                if ((this.tableSTPAYJOB != null)) {
                    this.tableSTPAYJOB.InitVars();
                }
            }
            this.tableSTPAYOWNER = ((STPAYOWNERDataTable)(base.Tables["STPAYOWNER"]));
            if ((initTable == true)) {
                if ((this.tableSTPAYOWNER != null)) {
                    this.tableSTPAYOWNER.InitVars();
                }
            }
            this.tableSTNOTIFICATION = ((STNOTIFICATIONDataTable)(base.Tables["STNOTIFICATION"]));
            if ((initTable == true)) {
                if ((this.tableSTNOTIFICATION != null)) {
                    this.tableSTNOTIFICATION.InitVars();
                }
            }
            this.tableSTTRENDREVENUE = ((STTRENDREVENUEDataTable)(base.Tables["STTRENDREVENUE"]));
            if ((initTable == true)) {
                if ((this.tableSTTRENDREVENUE != null)) {
                    this.tableSTTRENDREVENUE.InitVars();
                }
            }
            this.tableSTTRENDSUB = ((STTRENDSUBDataTable)(base.Tables["STTRENDSUB"]));
            if ((initTable == true)) {
                if ((this.tableSTTRENDSUB != null)) {
                    this.tableSTTRENDSUB.InitVars();
                }
            }
            this.tableSTLOGIN = ((STLOGINDataTable)(base.Tables["STLOGIN"]));
            if ((initTable == true)) {
                if ((this.tableSTLOGIN != null)) {
                    this.tableSTLOGIN.InitVars();
                }
            }
            this.tableSTDAY = ((STDAYDataTable)(base.Tables["STDAY"]));
            if ((initTable == true)) {
                if ((this.tableSTDAY != null)) {
                    this.tableSTDAY.InitVars();
                }
            }
            this.tableSTCLUBACCESS = ((STCLUBACCESSDataTable)(base.Tables["STCLUBACCESS"]));
            if ((initTable == true)) {
                if ((this.tableSTCLUBACCESS != null)) {
                    this.tableSTCLUBACCESS.InitVars();
                }
            }
            this.tableSTTRANS = ((STTRANSDataTable)(base.Tables["STTRANS"]));
            if ((initTable == true)) {
                if ((this.tableSTTRANS != null)) {
                    this.tableSTTRANS.InitVars();
                }
            }
            this.tableSTDEVICEMANAGER = ((STDEVICEMANAGERDataTable)(base.Tables["STDEVICEMANAGER"]));
            if ((initTable == true)) {
                if ((this.tableSTDEVICEMANAGER != null)) {
                    this.tableSTDEVICEMANAGER.InitVars();
                }
            }
            this.tableSTPONTO = ((STPONTODataTable)(base.Tables["STPONTO"]));
            if ((initTable == true)) {
                if ((this.tableSTPONTO != null)) {
                    this.tableSTPONTO.InitVars();
                }
            }
            this.tableSTPONTOACCOUNT = ((STPONTOACCOUNTDataTable)(base.Tables["STPONTOACCOUNT"]));
            if ((initTable == true)) {
                if ((this.tableSTPONTOACCOUNT != null)) {
                    this.tableSTPONTOACCOUNT.InitVars();
                }
            }
            this.tableSTCOMPANYPROFILE = ((STCOMPANYPROFILEDataTable)(base.Tables["STCOMPANYPROFILE"]));
            if ((initTable == true)) {
                if ((this.tableSTCOMPANYPROFILE != null)) {
                    this.tableSTCOMPANYPROFILE.InitVars();
                }
            }
            this.tableSTWIDGET = ((STWIDGETDataTable)(base.Tables["STWIDGET"]));
            if ((initTable == true)) {
                if ((this.tableSTWIDGET != null)) {
                    this.tableSTWIDGET.InitVars();
                }
            }
            this.tableSTWIDGETITEM = ((STWIDGETITEMDataTable)(base.Tables["STWIDGETITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTWIDGETITEM != null)) {
                    this.tableSTWIDGETITEM.InitVars();
                }
            }
            this.tableSTJOBTYPE = ((STJOBTYPEDataTable)(base.Tables["STJOBTYPE"]));
            if ((initTable == true)) {
                if ((this.tableSTJOBTYPE != null)) {
                    this.tableSTJOBTYPE.InitVars();
                }
            }
            this.tableSTCLUBACCESSGATE = ((STCLUBACCESSGATEDataTable)(base.Tables["STCLUBACCESSGATE"]));
            if ((initTable == true)) {
                if ((this.tableSTCLUBACCESSGATE != null)) {
                    this.tableSTCLUBACCESSGATE.InitVars();
                }
            }
            this.tableSTCLIENTDISPLAYPANEL = ((STCLIENTDISPLAYPANELDataTable)(base.Tables["STCLIENTDISPLAYPANEL"]));
            if ((initTable == true)) {
                if ((this.tableSTCLIENTDISPLAYPANEL != null)) {
                    this.tableSTCLIENTDISPLAYPANEL.InitVars();
                }
            }
            this.tableSTCLIENTDISPLAYPANELITEM = ((STCLIENTDISPLAYPANELITEMDataTable)(base.Tables["STCLIENTDISPLAYPANELITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTCLIENTDISPLAYPANELITEM != null)) {
                    this.tableSTCLIENTDISPLAYPANELITEM.InitVars();
                }
            }
            this.tableSTCLIENTDISPLAYHELPITEM = ((STCLIENTDISPLAYHELPITEMDataTable)(base.Tables["STCLIENTDISPLAYHELPITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTCLIENTDISPLAYHELPITEM != null)) {
                    this.tableSTCLIENTDISPLAYHELPITEM.InitVars();
                }
            }
            this.tableSTAPIKEYLOGGING = ((STAPIKEYLOGGINGDataTable)(base.Tables["STAPIKEYLOGGING"]));
            if ((initTable == true)) {
                if ((this.tableSTAPIKEYLOGGING != null)) {
                    this.tableSTAPIKEYLOGGING.InitVars();
                }
            }
            this.tableSTAPIKEY = ((STAPIKEYDataTable)(base.Tables["STAPIKEY"]));
            if ((initTable == true)) {
                if ((this.tableSTAPIKEY != null)) {
                    this.tableSTAPIKEY.InitVars();
                }
            }
            this.tableSTIMAGE = ((STIMAGEDataTable)(base.Tables["STIMAGE"]));
            if ((initTable == true)) {
                if ((this.tableSTIMAGE != null)) {
                    this.tableSTIMAGE.InitVars();
                }
            }
            this.tableSTCOUNTRY = ((STCOUNTRYDataTable)(base.Tables["STCOUNTRY"]));
            if ((initTable == true)) {
                if ((this.tableSTCOUNTRY != null)) {
                    this.tableSTCOUNTRY.InitVars();
                }
            }
            this.relationFK_STGUIRESOURCES_STGUILANG = base.Relations["FK_STGUIRESOURCES_STGUILANG"];
            this.relationFK_STREPORT_STREPORTACCESS = base.Relations["FK_STREPORT_STREPORTACCESS"];
            this.relationFK_STPARAMETER_STPARAMETERHISTORY = base.Relations["FK_STPARAMETER_STPARAMETERHISTORY"];
            this._relationSTJOB_STJOBLOG = base.Relations["STJOB$STJOBLOG"];
            this.relationFK_STPAY_STPAYOWNER = base.Relations["FK_STPAY_STPAYOWNER"];
            this.relationFK_STPONTOACCOUNT_STPONTO = base.Relations["FK_STPONTOACCOUNT_STPONTO"];
            this._relationSTWIDGET_STWIDGETITEM = base.Relations["STWIDGET$STWIDGETITEM"];
            this.relationFK__STCLIENTD__displ__5C8F4637 = base.Relations["FK__STCLIENTD__displ__5C8F4637"];
            this.relationFK__STCLIENTD__panel__5F6BB2E2 = base.Relations["FK__STCLIENTD__panel__5F6BB2E2"];
            this.relationFK__STCLIENTD__displ__62481F8D = base.Relations["FK__STCLIENTD__displ__62481F8D"];
        }
    }
}

#pragma warning restore 1591
