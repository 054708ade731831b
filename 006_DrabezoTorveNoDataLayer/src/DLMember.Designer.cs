namespace Drabezo.TorveNo.DataLayer {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DLMember : global::System.Data.DataSet {
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitClass() {
            this.DataSetName = "DLMember";
            this.Prefix = "";
            this.Namespace = "http://tempuri.org/DLMember.xsd";
            this.EnforceConstraints = true;
            this.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            this.tableSTMEMBER = new STMEMBERDataTable();
            base.Tables.Add(this.tableSTMEMBER);
            this.tableSTMEMBERCREDIT = new STMEMBERCREDITDataTable();
            base.Tables.Add(this.tableSTMEMBERCREDIT);
            this.tableSTMEMBERLOG = new STMEMBERLOGDataTable();
            base.Tables.Add(this.tableSTMEMBERLOG);
            this.tableSTMEMBERPAY = new STMEMBERPAYDataTable();
            base.Tables.Add(this.tableSTMEMBERPAY);
            this.tableSTMEMBERPOS = new STMEMBERPOSDataTable();
            base.Tables.Add(this.tableSTMEMBERPOS);
            this.tableSTMEMBERSUSPEND = new STMEMBERSUSPENDDataTable();
            base.Tables.Add(this.tableSTMEMBERSUSPEND);
            this.tableSTSUB = new STSUBDataTable();
            base.Tables.Add(this.tableSTSUB);
            this.tableSTMEMBERSET = new STMEMBERSETDataTable();
            base.Tables.Add(this.tableSTMEMBERSET);
            this.tableSTMEMBERFINGERPRINT = new STMEMBERFINGERPRINTDataTable();
            base.Tables.Add(this.tableSTMEMBERFINGERPRINT);
            this.tableSTMEMBERFILE = new STMEMBERFILEDataTable();
            base.Tables.Add(this.tableSTMEMBERFILE);
            this.tableSTMEMBERPAYHISTORY = new STMEMBERPAYHISTORYDataTable();
            base.Tables.Add(this.tableSTMEMBERPAYHISTORY);
            this.tableSTMEMBERHISTORY = new STMEMBERHISTORYDataTable();
            base.Tables.Add(this.tableSTMEMBERHISTORY);
            this.tableSTSUBHISTORY = new STSUBHISTORYDataTable();
            base.Tables.Add(this.tableSTSUBHISTORY);
            this.tableSTMEMBERHISTORYSEARCH = new STMEMBERHISTORYSEARCHDataTable();
            base.Tables.Add(this.tableSTMEMBERHISTORYSEARCH);
            this.tableEmailDomains = new EmailDomainsDataTable();
            base.Tables.Add(this.tableEmailDomains);
            this.tableSTMEMBERSETWAIT = new STMEMBERSETWAITDataTable();
            base.Tables.Add(this.tableSTMEMBERSETWAIT);
            this.tableSTINFOFIELDS = new STINFOFIELDSDataTable();
            base.Tables.Add(this.tableSTINFOFIELDS);
            this.tableSTSTATUS = new STSTATUSDataTable();
            base.Tables.Add(this.tableSTSTATUS);
            this.tableSTSUBSTATUS = new STSUBSTATUSDataTable();
            base.Tables.Add(this.tableSTSUBSTATUS);
            this.tableSTMEMBERLINK = new STMEMBERLINKDataTable();
            base.Tables.Add(this.tableSTMEMBERLINK);
            this.tableSTBANKBATCH = new STBANKBATCHDataTable();
            base.Tables.Add(this.tableSTBANKBATCH);
            this.tableSTBANKBATCHLINE = new STBANKBATCHLINEDataTable();
            base.Tables.Add(this.tableSTBANKBATCHLINE);
            this.tableSTMEMBERTEST = new STMEMBERTESTDataTable();
            base.Tables.Add(this.tableSTMEMBERTEST);
            this.tableSTTESTTYPE = new STTESTTYPEDataTable();
            base.Tables.Add(this.tableSTTESTTYPE);
            this.tableSTMEMBERPOINTS = new STMEMBERPOINTSDataTable();
            base.Tables.Add(this.tableSTMEMBERPOINTS);
            this.tableSTMEMBERBARCODE = new STMEMBERBARCODEDataTable();
            base.Tables.Add(this.tableSTMEMBERBARCODE);
            this.tableSTMEMBERCHIP = new STMEMBERCHIPDataTable();
            base.Tables.Add(this.tableSTMEMBERCHIP);
            this.tableSTSUBOPTION = new STSUBOPTIONDataTable();
            base.Tables.Add(this.tableSTSUBOPTION);
            this.tableSTOPTION = new STOPTIONDataTable();
            base.Tables.Add(this.tableSTOPTION);
            this.tableSTMEMBERPAYOPTION = new STMEMBERPAYOPTIONDataTable();
            base.Tables.Add(this.tableSTMEMBERPAYOPTION);
            this.tableSTSUBOWNER = new STSUBOWNERDataTable();
            base.Tables.Add(this.tableSTSUBOWNER);
            this.tableSTSUBGROUP = new STSUBGROUPDataTable();
            base.Tables.Add(this.tableSTSUBGROUP);
            this.tableSTMEMBERATTACHMENT = new STMEMBERATTACHMENTDataTable();
            base.Tables.Add(this.tableSTMEMBERATTACHMENT);
            this.tableSTMEMBERSUSPENDHISTORY = new STMEMBERSUSPENDHISTORYDataTable();
            base.Tables.Add(this.tableSTMEMBERSUSPENDHISTORY);
            this.tableSTACTION = new STACTIONDataTable();
            base.Tables.Add(this.tableSTACTION);
            this.tableSTACTIONITEM = new STACTIONITEMDataTable();
            base.Tables.Add(this.tableSTACTIONITEM);
            this.tableSTSUBACTION = new STSUBACTIONDataTable();
            base.Tables.Add(this.tableSTSUBACTION);
            this.tableSTMEMBERCONTRACT = new STMEMBERCONTRACTDataTable();
            base.Tables.Add(this.tableSTMEMBERCONTRACT);
            this.tableSTFEED = new STFEEDDataTable();
            base.Tables.Add(this.tableSTFEED);
            this.tableSTFEEDLIKE = new STFEEDLIKEDataTable();
            base.Tables.Add(this.tableSTFEEDLIKE);
            this.tableSTMEMBERLOGAnalytics = new STMEMBERLOGAnalyticsDataTable();
            base.Tables.Add(this.tableSTMEMBERLOGAnalytics);
            this.tableSTMEMBERAGEGROUP = new STMEMBERAGEGROUPDataTable();
            base.Tables.Add(this.tableSTMEMBERAGEGROUP);
            this.tableSTMEMBERSETAnalytics = new STMEMBERSETAnalyticsDataTable();
            base.Tables.Add(this.tableSTMEMBERSETAnalytics);
            this.tableSTSUBACCESS = new STSUBACCESSDataTable();
            base.Tables.Add(this.tableSTSUBACCESS);
            this.tableSTSUBACCESSDETAIL = new STSUBACCESSDETAILDataTable();
            base.Tables.Add(this.tableSTSUBACCESSDETAIL);
            this.tableSTMEMBERSUSPENDPAY = new STMEMBERSUSPENDPAYDataTable();
            base.Tables.Add(this.tableSTMEMBERSUSPENDPAY);
            this.tableSTMEMBERSETTINGS = new STMEMBERSETTINGSDataTable();
            base.Tables.Add(this.tableSTMEMBERSETTINGS);
            this.tableSTSUSPENDTYPE = new STSUSPENDTYPEDataTable();
            base.Tables.Add(this.tableSTSUSPENDTYPE);
            this.tableSTACTIONUSE = new STACTIONUSEDataTable();
            base.Tables.Add(this.tableSTACTIONUSE);
            this.tableGETMEMBERCOUNTS = new GETMEMBERCOUNTSDataTable();
            base.Tables.Add(this.tableGETMEMBERCOUNTS);
            this.tableSTMEMBERSEARCH = new STMEMBERSEARCHDataTable();
            base.Tables.Add(this.tableSTMEMBERSEARCH);
            this._relationSTMEMBERCREDIT_STMEMBERSTMEMBERCREDIT = new global::System.Data.DataRelation("STMEMBERCREDIT$STMEMBERSTMEMBERCREDIT", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERCREDIT.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERCREDIT_STMEMBERSTMEMBERCREDIT);
            this._relationSTMEMBERLOG_STMEMBERSTMEMBERLOG = new global::System.Data.DataRelation("STMEMBERLOG$STMEMBERSTMEMBERLOG", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERLOG.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERLOG_STMEMBERSTMEMBERLOG);
            this._relationSTMEMBERPAY_STMEMBERSTMEMBERPAY = new global::System.Data.DataRelation("STMEMBERPAY$STMEMBERSTMEMBERPAY", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPAY.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERPAY_STMEMBERSTMEMBERPAY);
            this._relationSTMEMBERPAY_STSUBSTMEMBERPAY = new global::System.Data.DataRelation("STMEMBERPAY$STSUBSTMEMBERPAY", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPAY.sub_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERPAY_STSUBSTMEMBERPAY);
            this._relationSTMEMBERPOS_STMEMBERSTMEMBERPOS = new global::System.Data.DataRelation("STMEMBERPOS$STMEMBERSTMEMBERPOS", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPOS.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERPOS_STMEMBERSTMEMBERPOS);
            this._relationSTMEMBERSUSPEND_STMEMBERSTMEMBERSUSPEND = new global::System.Data.DataRelation("STMEMBERSUSPEND$STMEMBERSTMEMBERSUSPEND", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSUSPEND.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERSUSPEND_STMEMBERSTMEMBERSUSPEND);
            this._relationSTMEMBERSET_STMEMBER = new global::System.Data.DataRelation("STMEMBERSET$STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSET.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERSET_STMEMBER);
            this.relationFK_STMEMBERFINGERPRINT_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERFINGERPRINT_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERFINGERPRINT.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERFINGERPRINT_STMEMBER);
            this.relationFK_STMEMBERFILE_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERFILE_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERFILE.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERFILE_STMEMBER);
            this.relationFK_STMEMBERPAYHISTORY_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERPAYHISTORY_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPAYHISTORY.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERPAYHISTORY_STMEMBER);
            this.relationFK_STMEMBERHISTORY_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERHISTORY_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERHISTORY.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERHISTORY_STMEMBER);
            this.relationFK_STMEMBERHISTORY_STMEMBER1 = new global::System.Data.DataRelation("FK_STMEMBERHISTORY_STMEMBER1", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERHISTORYSEARCH.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERHISTORY_STMEMBER1);
            this._relationSTMEMBERSETWAIT_STMEMBER = new global::System.Data.DataRelation("STMEMBERSETWAIT$STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSETWAIT.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERSETWAIT_STMEMBER);
            this.relationFK_STSUB_STSUBSTATUS = new global::System.Data.DataRelation("FK_STSUB_STSUBSTATUS", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBSTATUS.sub_idColumn}, false);
            this.Relations.Add(this.relationFK_STSUB_STSUBSTATUS);
            this.relationFK_STSUB_STSUBSTATUS_STATUS = new global::System.Data.DataRelation("FK_STSUB_STSUBSTATUS_STATUS", new global::System.Data.DataColumn[] {
                        this.tableSTSTATUS.status_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBSTATUS.status_idColumn}, false);
            this.Relations.Add(this.relationFK_STSUB_STSUBSTATUS_STATUS);
            this.relationFK_STMEMBERLINK_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERLINK_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERLINK.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERLINK_STMEMBER);
            this.relationFK_STMEMBERLINK_STMEMBER_LINK = new global::System.Data.DataRelation("FK_STMEMBERLINK_STMEMBER_LINK", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERLINK.linked_member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERLINK_STMEMBER_LINK);
            this.relationPK_STBANKBATCH_STBANKBATCHLINE = new global::System.Data.DataRelation("PK_STBANKBATCH_STBANKBATCHLINE", new global::System.Data.DataColumn[] {
                        this.tableSTBANKBATCH.batch_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTBANKBATCHLINE.batch_idColumn}, false);
            this.Relations.Add(this.relationPK_STBANKBATCH_STBANKBATCHLINE);
            this.relationPK_STMEMBER_STMEMBERTEST = new global::System.Data.DataRelation("PK_STMEMBER_STMEMBERTEST", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERTEST.member_idColumn}, false);
            this.Relations.Add(this.relationPK_STMEMBER_STMEMBERTEST);
            this._relationSTMEMBERPOINTS_STMEMBERSTMEMBERPOINTS = new global::System.Data.DataRelation("STMEMBERPOINTS$STMEMBERSTMEMBERPOINTS", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPOINTS.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERPOINTS_STMEMBERSTMEMBERPOINTS);
            this.relationFK_Member_STMEMBERBARCODE = new global::System.Data.DataRelation("FK_Member_STMEMBERBARCODE", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERBARCODE.member_idColumn}, false);
            this.Relations.Add(this.relationFK_Member_STMEMBERBARCODE);
            this.relationFK_STSUB_STSUBOPTION = new global::System.Data.DataRelation("FK_STSUB_STSUBOPTION", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBOPTION.sub_idColumn}, false);
            this.Relations.Add(this.relationFK_STSUB_STSUBOPTION);
            this.relationFK_STOPTION_STSUBoption = new global::System.Data.DataRelation("FK_STOPTION_STSUBoption", new global::System.Data.DataColumn[] {
                        this.tableSTOPTION.option_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBOPTION.option_idColumn}, false);
            this.Relations.Add(this.relationFK_STOPTION_STSUBoption);
            this.relationFK_STMEMBERPAYOPTION_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERPAYOPTION_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPAY.pay_sequenceColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPAYOPTION.pay_sequence_noColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERPAYOPTION_STMEMBER);
            this.relationFK_STSUB_STSUBOWNER = new global::System.Data.DataRelation("FK_STSUB_STSUBOWNER", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBOWNER.sub_idColumn}, false);
            this.Relations.Add(this.relationFK_STSUB_STSUBOWNER);
            this._relationSTMEMBER_STMEMBERATTACHMENT = new global::System.Data.DataRelation("STMEMBER$STMEMBERATTACHMENT", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERATTACHMENT.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBER_STMEMBERATTACHMENT);
            this.relationFK_STMEMBERSUSPENDHISTORY_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERSUSPENDHISTORY_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSUSPENDHISTORY.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERSUSPENDHISTORY_STMEMBER);
            this.relationFK__STSUBACTI__actio__2838E5BA = new global::System.Data.DataRelation("FK__STSUBACTI__actio__2838E5BA", new global::System.Data.DataColumn[] {
                        this.tableSTACTION.action_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBACTION.action_idColumn}, false);
            this.Relations.Add(this.relationFK__STSUBACTI__actio__2838E5BA);
            this.relationFK__STSUBACTI__sub_i__292D09F3 = new global::System.Data.DataRelation("FK__STSUBACTI__sub_i__292D09F3", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBACTION.sub_idColumn}, false);
            this.Relations.Add(this.relationFK__STSUBACTI__sub_i__292D09F3);
            this._relationSTMEMBER_STMEMBERCONTRACT = new global::System.Data.DataRelation("STMEMBER$STMEMBERCONTRACT", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERCONTRACT.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBER_STMEMBERCONTRACT);
            this.relationFK__STFEEDLIK__feed___0647B91C = new global::System.Data.DataRelation("FK__STFEEDLIK__feed___0647B91C", new global::System.Data.DataColumn[] {
                        this.tableSTFEED.feed_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTFEEDLIKE.feed_idColumn}, false);
            this.Relations.Add(this.relationFK__STFEEDLIK__feed___0647B91C);
            this._relationSTMEMBERLOG_STMEMBERSTMEMBERLOG1 = new global::System.Data.DataRelation("STMEMBERLOG$STMEMBERSTMEMBERLOG1", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERLOGAnalytics.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERLOG_STMEMBERSTMEMBERLOG1);
            this._relationSTMEMBERSET_STMEMBER1 = new global::System.Data.DataRelation("STMEMBERSET$STMEMBER1", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSETAnalytics.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERSET_STMEMBER1);
            this.relationFK__STSUBACCE__sub_i__7E91EC4F = new global::System.Data.DataRelation("FK__STSUBACCE__sub_i__7E91EC4F", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBACCESS.sub_idColumn}, false);
            this.Relations.Add(this.relationFK__STSUBACCE__sub_i__7E91EC4F);
            this.relationFK__STSUBACCE__optio__044AC5A5 = new global::System.Data.DataRelation("FK__STSUBACCE__optio__044AC5A5", new global::System.Data.DataColumn[] {
                        this.tableSTOPTION.option_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBACCESSDETAIL.option_idColumn}, false);
            this.Relations.Add(this.relationFK__STSUBACCE__optio__044AC5A5);
            this.relationFK__STSUBACCE__sub_i__02627D33 = new global::System.Data.DataRelation("FK__STSUBACCE__sub_i__02627D33", new global::System.Data.DataColumn[] {
                        this.tableSTSUB.sub_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTSUBACCESSDETAIL.sub_idColumn}, false);
            this.Relations.Add(this.relationFK__STSUBACCE__sub_i__02627D33);
            this.relationFK_STMEMBERSUSPENDPAY_STMEMBERSUSPEND = new global::System.Data.DataRelation("FK_STMEMBERSUSPENDPAY_STMEMBERSUSPEND", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSUSPEND.suspend_sequenceColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSUSPENDPAY.suspend_sequenceColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERSUSPENDPAY_STMEMBERSUSPEND);
            this.relationFK_STMEMBERSETTINGS_STMEMBER = new global::System.Data.DataRelation("FK_STMEMBERSETTINGS_STMEMBER", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSETTINGS.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERSETTINGS_STMEMBER);
            this._relationSTMEMBERCREDIT_STMEMBERSTMEMBERCREDIT1 = new global::System.Data.DataRelation("STMEMBERCREDIT$STMEMBERSTMEMBERCREDIT1", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSEARCH.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERCREDIT.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERCREDIT_STMEMBERSTMEMBERCREDIT1);
            this.relationFK_Member_STMEMBERBARCODE1 = new global::System.Data.DataRelation("FK_Member_STMEMBERBARCODE1", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSEARCH.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERBARCODE.member_idColumn}, false);
            this.Relations.Add(this.relationFK_Member_STMEMBERBARCODE1);
            this._relationSTMEMBERSET_STMEMBER2 = new global::System.Data.DataRelation("STMEMBERSET$STMEMBER2", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSEARCH.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSET.member_idColumn}, false);
            this.Relations.Add(this._relationSTMEMBERSET_STMEMBER2);
            this.relationFK__stactionu__actio__314E4BC9 = new global::System.Data.DataRelation("FK__stactionu__actio__314E4BC9", new global::System.Data.DataColumn[] {
                        this.tableSTACTION.action_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTACTIONUSE.action_idColumn}, false);
            this.Relations.Add(this.relationFK__stactionu__actio__314E4BC9);
            this.relationFK__stactionu__membe__305A2790 = new global::System.Data.DataRelation("FK__stactionu__membe__305A2790", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBER.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTACTIONUSE.member_idColumn}, false);
            this.Relations.Add(this.relationFK__stactionu__membe__305A2790);
            this.relationFK__stactionu__membe__305A27901 = new global::System.Data.DataRelation("FK__stactionu__membe__305A27901", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSEARCH.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTACTIONUSE.member_idColumn}, false);
            this.Relations.Add(this.relationFK__stactionu__membe__305A27901);
            this.relationFK_STMEMBERPAYHISTORY_STMEMBER1 = new global::System.Data.DataRelation("FK_STMEMBERPAYHISTORY_STMEMBER1", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSEARCH.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERPAYHISTORY.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERPAYHISTORY_STMEMBER1);
            this.relationFK_STMEMBERHISTORY_STMEMBER2 = new global::System.Data.DataRelation("FK_STMEMBERHISTORY_STMEMBER2", new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERSEARCH.member_idColumn}, new global::System.Data.DataColumn[] {
                        this.tableSTMEMBERHISTORY.member_idColumn}, false);
            this.Relations.Add(this.relationFK_STMEMBERHISTORY_STMEMBER2);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBER() {
            return false;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERCREDIT() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERLOG() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERPAY() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERPOS() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERSUSPEND() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTSUB() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERSET() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERFINGERPRINT() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERFILE() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERPAYHISTORY() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTMEMBERHISTORY() {
            return false;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private bool ShouldSerializeSTSUBHISTORY() {
            return false;
        }
    }
}
#pragma warning restore 1591
