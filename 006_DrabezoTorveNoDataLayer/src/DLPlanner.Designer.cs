namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLPlanner : global::System.Data.DataSet {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars(bool initTable) {
            this.tableSTCALENDAR = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARDataTable)(base.Tables["STCALENDAR"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDAR != null)) {
                    this.tableSTCALENDAR.InitVars();
                }
            }
            this.tableSTSET = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETDataTable)(base.Tables["STSET"]));
            if ((initTable == true)) {
                if ((this.tableSTSET != null)) {
                    this.tableSTSET.InitVars();
                }
            }
            this.tableSTINBOX = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STINBOXDataTable)(base.Tables["STINBOX"]));
            if ((initTable == true)) {
                if ((this.tableSTINBOX != null)) {
                    this.tableSTINBOX.InitVars();
                }
            }
            this.tableSTSENTITEMS = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSENTITEMSDataTable)(base.Tables["STSENTITEMS"]));
            if ((initTable == true)) {
                if ((this.tableSTSENTITEMS != null)) {
                    this.tableSTSENTITEMS.InitVars();
                }
            }
            this.tableSTCALENDARGROUP = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPDataTable)(base.Tables["STCALENDARGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUP != null)) {
                    this.tableSTCALENDARGROUP.InitVars();
                }
            }
            this.tableSTCALENDARGROUPACCESS = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPACCESSDataTable)(base.Tables["STCALENDARGROUPACCESS"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPACCESS != null)) {
                    this.tableSTCALENDARGROUPACCESS.InitVars();
                }
            }
            this.tableSTROOM = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STROOMDataTable)(base.Tables["STROOM"]));
            if ((initTable == true)) {
                if ((this.tableSTROOM != null)) {
                    this.tableSTROOM.InitVars();
                }
            }
            this.tableSTCALENDARGROUPROOM = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPROOMDataTable)(base.Tables["STCALENDARGROUPROOM"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPROOM != null)) {
                    this.tableSTCALENDARGROUPROOM.InitVars();
                }
            }
            this.tableSTSETROOM = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETROOMDataTable)(base.Tables["STSETROOM"]));
            if ((initTable == true)) {
                if ((this.tableSTSETROOM != null)) {
                    this.tableSTSETROOM.InitVars();
                }
            }
            this.tableSTSETEMP = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETEMPDataTable)(base.Tables["STSETEMP"]));
            if ((initTable == true)) {
                if ((this.tableSTSETEMP != null)) {
                    this.tableSTSETEMP.InitVars();
                }
            }
            this.tableSTEQUIPMENT = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STEQUIPMENTDataTable)(base.Tables["STEQUIPMENT"]));
            if ((initTable == true)) {
                if ((this.tableSTEQUIPMENT != null)) {
                    this.tableSTEQUIPMENT.InitVars();
                }
            }
            this.tableSTSETGROUP = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETGROUPDataTable)(base.Tables["STSETGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTSETGROUP != null)) {
                    this.tableSTSETGROUP.InitVars();
                }
            }
            this.tableSTSETSUB = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETSUBDataTable)(base.Tables["STSETSUB"]));
            if ((initTable == true)) {
                if ((this.tableSTSETSUB != null)) {
                    this.tableSTSETSUB.InitVars();
                }
            }
            this.tableSTOUTBOX = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STOUTBOXDataTable)(base.Tables["STOUTBOX"]));
            if ((initTable == true)) {
                if ((this.tableSTOUTBOX != null)) {
                    this.tableSTOUTBOX.InitVars();
                }
            }
            this.tableSTCALENDARGROUPOPTIONACCESS = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPOPTIONACCESSDataTable)(base.Tables["STCALENDARGROUPOPTIONACCESS"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPOPTIONACCESS != null)) {
                    this.tableSTCALENDARGROUPOPTIONACCESS.InitVars();
                }
            }
            this.tableSTCALENDARGROUPHISTORY = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPHISTORYDataTable)(base.Tables["STCALENDARGROUPHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPHISTORY != null)) {
                    this.tableSTCALENDARGROUPHISTORY.InitVars();
                }
            }
            this.tableSTCALENDARHISTORY = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARHISTORYDataTable)(base.Tables["STCALENDARHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARHISTORY != null)) {
                    this.tableSTCALENDARHISTORY.InitVars();
                }
            }
            this.tableSTCALENDARGROUPEMPLOYEE = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPEMPLOYEEDataTable)(base.Tables["STCALENDARGROUPEMPLOYEE"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPEMPLOYEE != null)) {
                    this.tableSTCALENDARGROUPEMPLOYEE.InitVars();
                }
            }
            this.tableSTCALENDARITEMS = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARITEMSDataTable)(base.Tables["STCALENDARITEMS"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARITEMS != null)) {
                    this.tableSTCALENDARITEMS.InitVars();
                }
            }
            this.tableSTCALENDARHASACTIVITIES = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARHASACTIVITIESDataTable)(base.Tables["STCALENDARHASACTIVITIES"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARHASACTIVITIES != null)) {
                    this.tableSTCALENDARHASACTIVITIES.InitVars();
                }
            }
            this.tableSTSETOPTION = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETOPTIONDataTable)(base.Tables["STSETOPTION"]));
            if ((initTable == true)) {
                if ((this.tableSTSETOPTION != null)) {
                    this.tableSTSETOPTION.InitVars();
                }
            }
            this.tableSTSENTITEMSOVERVIEW = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSENTITEMSOVERVIEWDataTable)(base.Tables["STSENTITEMSOVERVIEW"]));
            if ((initTable == true)) {
                if ((this.tableSTSENTITEMSOVERVIEW != null)) {
                    this.tableSTSENTITEMSOVERVIEW.InitVars();
                }
            }
            this.tableSTMAILOVERVIEW = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STMAILOVERVIEWDataTable)(base.Tables["STMAILOVERVIEW"]));
            if ((initTable == true)) {
                if ((this.tableSTMAILOVERVIEW != null)) {
                    this.tableSTMAILOVERVIEW.InitVars();
                }
            }
            this.tableSTCALENDARGROUPSET = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPSETDataTable)(base.Tables["STCALENDARGROUPSET"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPSET != null)) {
                    this.tableSTCALENDARGROUPSET.InitVars();
                }
            }
            this.tableSTSETSTATUS = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETSTATUSDataTable)(base.Tables["STSETSTATUS"]));
            if ((initTable == true)) {
                if ((this.tableSTSETSTATUS != null)) {
                    this.tableSTSETSTATUS.InitVars();
                }
            }
            this.tableSTCALENDARGROUPAUTHORISATION = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPAUTHORISATIONDataTable)(base.Tables["STCALENDARGROUPAUTHORISATION"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPAUTHORISATION != null)) {
                    this.tableSTCALENDARGROUPAUTHORISATION.InitVars();
                }
            }
            this.tableSTPOPUPVALUE = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STPOPUPVALUEDataTable)(base.Tables["STPOPUPVALUE"]));
            if ((initTable == true)) {
                if ((this.tableSTPOPUPVALUE != null)) {
                    this.tableSTPOPUPVALUE.InitVars();
                }
            }
            this.tableSTSETPOPUPVALUE = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETPOPUPVALUEDataTable)(base.Tables["STSETPOPUPVALUE"]));
            if ((initTable == true)) {
                if ((this.tableSTSETPOPUPVALUE != null)) {
                    this.tableSTSETPOPUPVALUE.InitVars();
                }
            }
            this.tableSTSETRATING = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETRATINGDataTable)(base.Tables["STSETRATING"]));
            if ((initTable == true)) {
                if ((this.tableSTSETRATING != null)) {
                    this.tableSTSETRATING.InitVars();
                }
            }
            this.tableSTSETCALENDARITEM = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETCALENDARITEMDataTable)(base.Tables["STSETCALENDARITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTSETCALENDARITEM != null)) {
                    this.tableSTSETCALENDARITEM.InitVars();
                }
            }
            this.tableSTCALENDARGROUPMIRROR = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPMIRRORDataTable)(base.Tables["STCALENDARGROUPMIRROR"]));
            if ((initTable == true)) {
                if ((this.tableSTCALENDARGROUPMIRROR != null)) {
                    this.tableSTCALENDARGROUPMIRROR.InitVars();
                }
            }
            this.tableSTSETPRICE = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETPRICEDataTable)(base.Tables["STSETPRICE"]));
            if ((initTable == true)) {
                if ((this.tableSTSETPRICE != null)) {
                    this.tableSTSETPRICE.InitVars();
                }
            }
            this.tableSTTAG = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STTAGDataTable)(base.Tables["STTAG"]));
            if ((initTable == true)) {
                if ((this.tableSTTAG != null)) {
                    this.tableSTTAG.InitVars();
                }
            }
            this.tableSTCATEGORY = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCATEGORYDataTable)(base.Tables["STCATEGORY"]));
            if ((initTable == true)) {
                if ((this.tableSTCATEGORY != null)) {
                    this.tableSTCATEGORY.InitVars();
                }
            }
            this.tableSTMULTISET = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STMULTISETDataTable)(base.Tables["STMULTISET"]));
            if ((initTable == true)) {
                if ((this.tableSTMULTISET != null)) {
                    this.tableSTMULTISET.InitVars();
                }
            }
            this.tableSTMULTISETPOSITEM = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STMULTISETPOSITEMDataTable)(base.Tables["STMULTISETPOSITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTMULTISETPOSITEM != null)) {
                    this.tableSTMULTISETPOSITEM.InitVars();
                }
            }
            this.tableSTMULTISETTAG = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STMULTISETTAGDataTable)(base.Tables["STMULTISETTAG"]));
            if ((initTable == true)) {
                if ((this.tableSTMULTISETTAG != null)) {
                    this.tableSTMULTISETTAG.InitVars();
                }
            }
            this.tableSTSETMULTISET = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETMULTISETDataTable)(base.Tables["STSETMULTISET"]));
            if ((initTable == true)) {
                if ((this.tableSTSETMULTISET != null)) {
                    this.tableSTSETMULTISET.InitVars();
                }
            }
            this.tableSTSETEQUIPMENT = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STSETEQUIPMENTDataTable)(base.Tables["STSETEQUIPMENT"]));
            if ((initTable == true)) {
                if ((this.tableSTSETEQUIPMENT != null)) {
                    this.tableSTSETEQUIPMENT.InitVars();
                }
            }
            this.tableSTCANCELTYPE = ((global::Drabezo.TorveNo.DataLayer.DLPlanner.STCANCELTYPEDataTable)(base.Tables["STCANCELTYPE"]));
            if ((initTable == true)) {
                if ((this.tableSTCANCELTYPE != null)) {
                    this.tableSTCANCELTYPE.InitVars();
                }
            }
            this.relationFK_STSETMULTISET_STMULTISET = this.Relations["FK_STSETMULTISET_STMULTISET"];
            this.relationFK_STMULTISETPOSITEM_STMULTISET = this.Relations["FK_STMULTISETPOSITEM_STMULTISET"];
            this.relationFK_STMULTISETTAG_STSET = this.Relations["FK_STMULTISETTAG_STSET"];
            this.relationFK_STMULTISET_CATEGORY = this.Relations["FK_STMULTISET_CATEGORY"];
            this.relationFK_STMULTISETTAG_STTAG = this.Relations["FK_STMULTISETTAG_STTAG"];
            this.relationFK_STSETMULTISET_STSET = this.Relations["FK_STSETMULTISET_STSET"];
            this._relationSTCALENDAR_STSETSTCALENDAR = this.Relations["STCALENDAR$STSETSTCALENDAR"];
            this.relationFK_STCALENDAR_STCALENDARGROUP = this.Relations["FK_STCALENDAR_STCALENDARGROUP"];
            this.relationFK_STCALENDARGROUPACCESS_STCALENDARGROUP = this.Relations["FK_STCALENDARGROUPACCESS_STCALENDARGROUP"];
            this.relationFK_STCALENDARGROUPROOM_STCALENDARGROUP = this.Relations["FK_STCALENDARGROUPROOM_STCALENDARGROUP"];
            this.relationFK_STCALENDARGROUPROOM_STROOM = this.Relations["FK_STCALENDARGROUPROOM_STROOM"];
            this.relationFK_STCALENDAR_STROOM = this.Relations["FK_STCALENDAR_STROOM"];
            this.relationFK_STSETROOM_STROOM = this.Relations["FK_STSETROOM_STROOM"];
            this.relationFK_STSETROOM_STSET = this.Relations["FK_STSETROOM_STSET"];
            this.relationFK_STSETEMP_STSET = this.Relations["FK_STSETEMP_STSET"];
            this.relationFK_STSETEQUIPMENT_STEQUIPMENT = this.Relations["FK_STSETEQUIPMENT_STEQUIPMENT"];
            this.relationFK_STSETEQUIPMENT_STSET = this.Relations["FK_STSETEQUIPMENT_STSET"];
            this.relationFK_STSETGROUP_STSET = this.Relations["FK_STSETGROUP_STSET"];
            this.relationFK_STSETsub_STSET = this.Relations["FK_STSETsub_STSET"];
            this.relationFK_STCALENDARGROUPOPTIONACCESS_STCALENDARGROUP = this.Relations["FK_STCALENDARGROUPOPTIONACCESS_STCALENDARGROUP"];
            this.relationFK_STcalendarHISTORY_STcalendar = this.Relations["FK_STcalendarHISTORY_STcalendar"];
            this.relationFK_STCALENDARGROUPEMPLOYEE_STCALENDARGROUP = this.Relations["FK_STCALENDARGROUPEMPLOYEE_STCALENDARGROUP"];
            this.relationFK_STcalendarHISTORY_STcalendar1 = this.Relations["FK_STcalendarHISTORY_STcalendar1"];
            this.relationFK_STCALENDAR_STCALENDARGROUP1 = this.Relations["FK_STCALENDAR_STCALENDARGROUP1"];
            this._relationSTCALENDAR_STSETSTCALENDAR1 = this.Relations["STCALENDAR$STSETSTCALENDAR1"];
            this.relationFK_STSETOPTION_STSET = this.Relations["FK_STSETOPTION_STSET"];
            this.relationFK_STCALENDAR_STROOM1 = this.Relations["FK_STCALENDAR_STROOM1"];
            this.relationFK_STCALENDARGROUPSET_STCALENDARGROUP = this.Relations["FK_STCALENDARGROUPSET_STCALENDARGROUP"];
            this.relationFK_STCALENDARGROUPSET_STSET = this.Relations["FK_STCALENDARGROUPSET_STSET"];
            this.relationFK_STSETSTATUS_STSET = this.Relations["FK_STSETSTATUS_STSET"];
            this.relationFK_STCALENDARGROUPAUTHORISATION_STCALENDARGROUP = this.Relations["FK_STCALENDARGROUPAUTHORISATION_STCALENDARGROUP"];
            this.relationFK_STSETPOPUPVALUE_STPOPUPVALUE = this.Relations["FK_STSETPOPUPVALUE_STPOPUPVALUE"];
            this.relationFK_STSETPOPUPVALUE_STSET = this.Relations["FK_STSETPOPUPVALUE_STSET"];
            this.relationFK_STSETRATING_STSET = this.Relations["FK_STSETRATING_STSET"];
            this.relationFK_STSETCALENDARITEM_STCALENDAR = this.Relations["FK_STSETCALENDARITEM_STCALENDAR"];
            this.relationFK_STSETCALENDARITEM_STSET = this.Relations["FK_STSETCALENDARITEM_STSET"];
            this.relationFK_STSETCALENDARITEM_STCALENDAR1 = this.Relations["FK_STSETCALENDARITEM_STCALENDAR1"];
            this.relationFK_STCALENDARGROUPMIRROR_group = this.Relations["FK_STCALENDARGROUPMIRROR_group"];
        }
    }
}

#pragma warning restore 1591
