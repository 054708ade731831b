/*
 * Rebinds the DLMember dataset's cached typed-table and relation fields to whatever objects its
 * base Tables and Relations collections currently hold. InitVars looks up 51 tables by fixed name
 * strings, casts each to its typed table class and stores it in a field. When initTable is true,
 * it also calls each found table's own InitVars. It then looks up 46 relations by name and stores
 * them, whatever the flag. The fields are a cached view of the collections, so after a table or
 * relation there is swapped they still point at the old objects until this method runs again.
 */
namespace Drabezo.TorveNo.DataLayer {
    public partial class DLMember : global::System.Data.DataSet {

        /// <summary>
        /// InitVars creates nothing and only refreshes references. Every table and relation it
        /// expects must already be in base.Tables or base.Relations under exactly the name strings
        /// used below. The DebuggerNonUserCode attribute marks the method as non-user code, so a
        /// debugger limited to user code steps over it rather than into it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal void InitVars(bool initTable) {
            // The DataTableCollection string indexer returns null when no table has that name, and
            // an explicit cast of null gives null, so the field simply becomes null. If a table
            // with that name exists but is not an STMEMBERDataTable, the cast throws
            // InvalidCastException and the remaining fields are not reached.
            this.tableSTMEMBER = ((STMEMBERDataTable)(base.Tables["STMEMBER"]));
            // Worked case: with initTable true and an STMEMBER table present, the table's InitVars
            // runs next. With initTable false this whole block is skipped, even when the table is
            // present and was just stored.
            if ((initTable == true)) {
                // This check covers a missing table. If base.Tables has no "STMEMBER" entry, the
                // field was set to null above, and the call below is skipped instead of throwing
                // NullReferenceException.
                if ((this.tableSTMEMBER != null)) {
                    this.tableSTMEMBER.InitVars();
                }
            }
            // Each later block repeats the same lookup, cast, store and optional InitVars for one
            // table. No block reads another block's field, so a missing table leaves only its own
            // field null while the rest are still bound. An exception from a cast still stops
            // everything after it.
            this.tableSTMEMBERCREDIT = ((STMEMBERCREDITDataTable)(base.Tables["STMEMBERCREDIT"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERCREDIT != null)) {
                    this.tableSTMEMBERCREDIT.InitVars();
                }
            }
            // The name string and the cast type must agree. Pairing this key with another table's
            // class would compile but fail with InvalidCastException at run time whenever that
            // table is present.
            this.tableSTMEMBERLOG = ((STMEMBERLOGDataTable)(base.Tables["STMEMBERLOG"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERLOG != null)) {
                    this.tableSTMEMBERLOG.InitVars();
                }
            }
            this.tableSTMEMBERPAY = ((STMEMBERPAYDataTable)(base.Tables["STMEMBERPAY"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERPAY != null)) {
                    this.tableSTMEMBERPAY.InitVars();
                }
            }
            this.tableSTMEMBERPOS = ((STMEMBERPOSDataTable)(base.Tables["STMEMBERPOS"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERPOS != null)) {
                    this.tableSTMEMBERPOS.InitVars();
                }
            }
            this.tableSTMEMBERSUSPEND = ((STMEMBERSUSPENDDataTable)(base.Tables["STMEMBERSUSPEND"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSUSPEND != null)) {
                    this.tableSTMEMBERSUSPEND.InitVars();
                }
            }
            this.tableSTSUB = ((STSUBDataTable)(base.Tables["STSUB"]));
            if ((initTable == true)) {
                if ((this.tableSTSUB != null)) {
                    this.tableSTSUB.InitVars();
                }
            }
            this.tableSTMEMBERSET = ((STMEMBERSETDataTable)(base.Tables["STMEMBERSET"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSET != null)) {
                    this.tableSTMEMBERSET.InitVars();
                }
            }
            this.tableSTMEMBERFINGERPRINT = ((STMEMBERFINGERPRINTDataTable)(base.Tables["STMEMBERFINGERPRINT"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERFINGERPRINT != null)) {
                    this.tableSTMEMBERFINGERPRINT.InitVars();
                }
            }
            this.tableSTMEMBERFILE = ((STMEMBERFILEDataTable)(base.Tables["STMEMBERFILE"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERFILE != null)) {
                    this.tableSTMEMBERFILE.InitVars();
                }
            }
            this.tableSTMEMBERPAYHISTORY = ((STMEMBERPAYHISTORYDataTable)(base.Tables["STMEMBERPAYHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERPAYHISTORY != null)) {
                    this.tableSTMEMBERPAYHISTORY.InitVars();
                }
            }
            this.tableSTMEMBERHISTORY = ((STMEMBERHISTORYDataTable)(base.Tables["STMEMBERHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERHISTORY != null)) {
                    this.tableSTMEMBERHISTORY.InitVars();
                }
            }
            this.tableSTSUBHISTORY = ((STSUBHISTORYDataTable)(base.Tables["STSUBHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBHISTORY != null)) {
                    this.tableSTSUBHISTORY.InitVars();
                }
            }
            this.tableSTMEMBERHISTORYSEARCH = ((STMEMBERHISTORYSEARCHDataTable)(base.Tables["STMEMBERHISTORYSEARCH"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERHISTORYSEARCH != null)) {
                    this.tableSTMEMBERHISTORYSEARCH.InitVars();
                }
            }
            // Names are used exactly as written, including mixed-case ones such as this and
            // STMEMBERLOGAnalytics further down. Renaming a table in the dataset without changing
            // this string makes the lookup find nothing, so the field silently ends up null.
            this.tableEmailDomains = ((EmailDomainsDataTable)(base.Tables["EmailDomains"]));
            if ((initTable == true)) {
                if ((this.tableEmailDomains != null)) {
                    this.tableEmailDomains.InitVars();
                }
            }
            // As with every block, the field is overwritten unconditionally. A field that was
            // bound by an earlier call becomes null here if its table has since been removed from
            // base.Tables.
            this.tableSTMEMBERSETWAIT = ((STMEMBERSETWAITDataTable)(base.Tables["STMEMBERSETWAIT"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSETWAIT != null)) {
                    this.tableSTMEMBERSETWAIT.InitVars();
                }
            }
            this.tableSTINFOFIELDS = ((STINFOFIELDSDataTable)(base.Tables["STINFOFIELDS"]));
            if ((initTable == true)) {
                if ((this.tableSTINFOFIELDS != null)) {
                    this.tableSTINFOFIELDS.InitVars();
                }
            }
            this.tableSTSTATUS = ((STSTATUSDataTable)(base.Tables["STSTATUS"]));
            if ((initTable == true)) {
                if ((this.tableSTSTATUS != null)) {
                    this.tableSTSTATUS.InitVars();
                }
            }
            this.tableSTSUBSTATUS = ((STSUBSTATUSDataTable)(base.Tables["STSUBSTATUS"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBSTATUS != null)) {
                    this.tableSTSUBSTATUS.InitVars();
                }
            }
            this.tableSTMEMBERLINK = ((STMEMBERLINKDataTable)(base.Tables["STMEMBERLINK"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERLINK != null)) {
                    this.tableSTMEMBERLINK.InitVars();
                }
            }
            this.tableSTBANKBATCH = ((STBANKBATCHDataTable)(base.Tables["STBANKBATCH"]));
            if ((initTable == true)) {
                if ((this.tableSTBANKBATCH != null)) {
                    this.tableSTBANKBATCH.InitVars();
                }
            }
            this.tableSTBANKBATCHLINE = ((STBANKBATCHLINEDataTable)(base.Tables["STBANKBATCHLINE"]));
            if ((initTable == true)) {
                if ((this.tableSTBANKBATCHLINE != null)) {
                    this.tableSTBANKBATCHLINE.InitVars();
                }
            }
            this.tableSTMEMBERTEST = ((STMEMBERTESTDataTable)(base.Tables["STMEMBERTEST"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERTEST != null)) {
                    this.tableSTMEMBERTEST.InitVars();
                }
            }
            this.tableSTTESTTYPE = ((STTESTTYPEDataTable)(base.Tables["STTESTTYPE"]));
            if ((initTable == true)) {
                if ((this.tableSTTESTTYPE != null)) {
                    this.tableSTTESTTYPE.InitVars();
                }
            }
            this.tableSTMEMBERPOINTS = ((STMEMBERPOINTSDataTable)(base.Tables["STMEMBERPOINTS"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERPOINTS != null)) {
                    this.tableSTMEMBERPOINTS.InitVars();
                }
            }
            this.tableSTMEMBERBARCODE = ((STMEMBERBARCODEDataTable)(base.Tables["STMEMBERBARCODE"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERBARCODE != null)) {
                    this.tableSTMEMBERBARCODE.InitVars();
                }
            }
            this.tableSTMEMBERCHIP = ((STMEMBERCHIPDataTable)(base.Tables["STMEMBERCHIP"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERCHIP != null)) {
                    this.tableSTMEMBERCHIP.InitVars();
                }
            }
            this.tableSTSUBOPTION = ((STSUBOPTIONDataTable)(base.Tables["STSUBOPTION"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBOPTION != null)) {
                    this.tableSTSUBOPTION.InitVars();
                }
            }
            this.tableSTOPTION = ((STOPTIONDataTable)(base.Tables["STOPTION"]));
            if ((initTable == true)) {
                if ((this.tableSTOPTION != null)) {
                    this.tableSTOPTION.InitVars();
                }
            }
            this.tableSTMEMBERPAYOPTION = ((STMEMBERPAYOPTIONDataTable)(base.Tables["STMEMBERPAYOPTION"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERPAYOPTION != null)) {
                    this.tableSTMEMBERPAYOPTION.InitVars();
                }
            }
            this.tableSTSUBOWNER = ((STSUBOWNERDataTable)(base.Tables["STSUBOWNER"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBOWNER != null)) {
                    this.tableSTSUBOWNER.InitVars();
                }
            }
            this.tableSTSUBGROUP = ((STSUBGROUPDataTable)(base.Tables["STSUBGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBGROUP != null)) {
                    this.tableSTSUBGROUP.InitVars();
                }
            }
            this.tableSTMEMBERATTACHMENT = ((STMEMBERATTACHMENTDataTable)(base.Tables["STMEMBERATTACHMENT"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERATTACHMENT != null)) {
                    this.tableSTMEMBERATTACHMENT.InitVars();
                }
            }
            this.tableSTMEMBERSUSPENDHISTORY = ((STMEMBERSUSPENDHISTORYDataTable)(base.Tables["STMEMBERSUSPENDHISTORY"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSUSPENDHISTORY != null)) {
                    this.tableSTMEMBERSUSPENDHISTORY.InitVars();
                }
            }
            this.tableSTACTION = ((STACTIONDataTable)(base.Tables["STACTION"]));
            if ((initTable == true)) {
                if ((this.tableSTACTION != null)) {
                    this.tableSTACTION.InitVars();
                }
            }
            this.tableSTACTIONITEM = ((STACTIONITEMDataTable)(base.Tables["STACTIONITEM"]));
            if ((initTable == true)) {
                if ((this.tableSTACTIONITEM != null)) {
                    this.tableSTACTIONITEM.InitVars();
                }
            }
            this.tableSTSUBACTION = ((STSUBACTIONDataTable)(base.Tables["STSUBACTION"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBACTION != null)) {
                    this.tableSTSUBACTION.InitVars();
                }
            }
            this.tableSTMEMBERCONTRACT = ((STMEMBERCONTRACTDataTable)(base.Tables["STMEMBERCONTRACT"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERCONTRACT != null)) {
                    this.tableSTMEMBERCONTRACT.InitVars();
                }
            }
            this.tableSTFEED = ((STFEEDDataTable)(base.Tables["STFEED"]));
            if ((initTable == true)) {
                if ((this.tableSTFEED != null)) {
                    this.tableSTFEED.InitVars();
                }
            }
            this.tableSTFEEDLIKE = ((STFEEDLIKEDataTable)(base.Tables["STFEEDLIKE"]));
            if ((initTable == true)) {
                if ((this.tableSTFEEDLIKE != null)) {
                    this.tableSTFEEDLIKE.InitVars();
                }
            }
            // The key mixes upper and lower case like EmailDomains above. It has to name the table
            // as the collection holds it, or the field is left null.
            this.tableSTMEMBERLOGAnalytics = ((STMEMBERLOGAnalyticsDataTable)(base.Tables["STMEMBERLOGAnalytics"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERLOGAnalytics != null)) {
                    this.tableSTMEMBERLOGAnalytics.InitVars();
                }
            }
            this.tableSTMEMBERAGEGROUP = ((STMEMBERAGEGROUPDataTable)(base.Tables["STMEMBERAGEGROUP"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERAGEGROUP != null)) {
                    this.tableSTMEMBERAGEGROUP.InitVars();
                }
            }
            this.tableSTMEMBERSETAnalytics = ((STMEMBERSETAnalyticsDataTable)(base.Tables["STMEMBERSETAnalytics"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSETAnalytics != null)) {
                    this.tableSTMEMBERSETAnalytics.InitVars();
                }
            }
            this.tableSTSUBACCESS = ((STSUBACCESSDataTable)(base.Tables["STSUBACCESS"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBACCESS != null)) {
                    this.tableSTSUBACCESS.InitVars();
                }
            }
            this.tableSTSUBACCESSDETAIL = ((STSUBACCESSDETAILDataTable)(base.Tables["STSUBACCESSDETAIL"]));
            if ((initTable == true)) {
                if ((this.tableSTSUBACCESSDETAIL != null)) {
                    this.tableSTSUBACCESSDETAIL.InitVars();
                }
            }
            this.tableSTMEMBERSUSPENDPAY = ((STMEMBERSUSPENDPAYDataTable)(base.Tables["STMEMBERSUSPENDPAY"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSUSPENDPAY != null)) {
                    this.tableSTMEMBERSUSPENDPAY.InitVars();
                }
            }
            this.tableSTMEMBERSETTINGS = ((STMEMBERSETTINGSDataTable)(base.Tables["STMEMBERSETTINGS"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSETTINGS != null)) {
                    this.tableSTMEMBERSETTINGS.InitVars();
                }
            }
            this.tableSTSUSPENDTYPE = ((STSUSPENDTYPEDataTable)(base.Tables["STSUSPENDTYPE"]));
            if ((initTable == true)) {
                if ((this.tableSTSUSPENDTYPE != null)) {
                    this.tableSTSUSPENDTYPE.InitVars();
                }
            }
            this.tableSTACTIONUSE = ((STACTIONUSEDataTable)(base.Tables["STACTIONUSE"]));
            if ((initTable == true)) {
                if ((this.tableSTACTIONUSE != null)) {
                    this.tableSTACTIONUSE.InitVars();
                }
            }
            // Bound like every other table. Nothing in this method treats tables differently by
            // what they hold; each gets the same lookup, cast and optional InitVars.
            this.tableGETMEMBERCOUNTS = ((GETMEMBERCOUNTSDataTable)(base.Tables["GETMEMBERCOUNTS"]));
            if ((initTable == true)) {
                if ((this.tableGETMEMBERCOUNTS != null)) {
                    this.tableGETMEMBERCOUNTS.InitVars();
                }
            }
            // The last table block. Once it finishes, all 51 table fields have been reassigned,
            // and the per-table InitVars has run for each non-null table only if initTable was
            // true.
            this.tableSTMEMBERSEARCH = ((STMEMBERSEARCHDataTable)(base.Tables["STMEMBERSEARCH"]));
            if ((initTable == true)) {
                if ((this.tableSTMEMBERSEARCH != null)) {
                    this.tableSTMEMBERSEARCH.InitVars();
                }
            }
            // Relation binding comes after all the tables and ignores initTable. The
            // DataRelationCollection string indexer returns null for an unknown name, so a missing
            // relation leaves its field null without an exception. Field names do not match their
            // keys character for character: a "$" in the key appears as "_" in the field, and some
            // fields carry a leading underscore. Renaming a relation therefore means updating the
            // string, not just the field.
            this._relationSTMEMBERCREDIT_STMEMBERSTMEMBERCREDIT = base.Relations["STMEMBERCREDIT$STMEMBERSTMEMBERCREDIT"];
            this._relationSTMEMBERLOG_STMEMBERSTMEMBERLOG = base.Relations["STMEMBERLOG$STMEMBERSTMEMBERLOG"];
            this._relationSTMEMBERPAY_STMEMBERSTMEMBERPAY = base.Relations["STMEMBERPAY$STMEMBERSTMEMBERPAY"];
            // The STMEMBERPAY prefix appears in two keys, here and on the previous assignment.
            // Each key maps to a separate field, so the two relations are told apart only by their
            // full name strings.
            this._relationSTMEMBERPAY_STSUBSTMEMBERPAY = base.Relations["STMEMBERPAY$STSUBSTMEMBERPAY"];
            this._relationSTMEMBERPOS_STMEMBERSTMEMBERPOS = base.Relations["STMEMBERPOS$STMEMBERSTMEMBERPOS"];
            this._relationSTMEMBERSUSPEND_STMEMBERSTMEMBERSUSPEND = base.Relations["STMEMBERSUSPEND$STMEMBERSTMEMBERSUSPEND"];
            // Keys ending in STMEMBER, STMEMBER1 and STMEMBER2 under the STMEMBERSET prefix appear
            // here and further down. Each is a separate lookup feeding a separate field.
            this._relationSTMEMBERSET_STMEMBER = base.Relations["STMEMBERSET$STMEMBER"];
            this.relationFK_STMEMBERFINGERPRINT_STMEMBER = base.Relations["FK_STMEMBERFINGERPRINT_STMEMBER"];
            this.relationFK_STMEMBERFILE_STMEMBER = base.Relations["FK_STMEMBERFILE_STMEMBER"];
            this.relationFK_STMEMBERPAYHISTORY_STMEMBER = base.Relations["FK_STMEMBERPAYHISTORY_STMEMBER"];
            this.relationFK_STMEMBERHISTORY_STMEMBER = base.Relations["FK_STMEMBERHISTORY_STMEMBER"];
            // Keys that differ only by a trailing digit, such as FK_STMEMBERHISTORY_STMEMBER here,
            // the previous line and the ...2 key at the very end, are distinct relations with
            // distinct fields. Swapping two of them while editing binds a field to the wrong
            // relation with no error, because each lookup either succeeds or yields null.
            this.relationFK_STMEMBERHISTORY_STMEMBER1 = base.Relations["FK_STMEMBERHISTORY_STMEMBER1"];
            this._relationSTMEMBERSETWAIT_STMEMBER = base.Relations["STMEMBERSETWAIT$STMEMBER"];
            this.relationFK_STSUB_STSUBSTATUS = base.Relations["FK_STSUB_STSUBSTATUS"];
            this.relationFK_STSUB_STSUBSTATUS_STATUS = base.Relations["FK_STSUB_STSUBSTATUS_STATUS"];
            this.relationFK_STMEMBERLINK_STMEMBER = base.Relations["FK_STMEMBERLINK_STMEMBER"];
            this.relationFK_STMEMBERLINK_STMEMBER_LINK = base.Relations["FK_STMEMBERLINK_STMEMBER_LINK"];
            // This key starts with PK_ rather than FK_ or a table name. The prefix has no effect
            // here, since the method only passes the whole string to the indexer and never parses
            // it.
            this.relationPK_STBANKBATCH_STBANKBATCHLINE = base.Relations["PK_STBANKBATCH_STBANKBATCHLINE"];
            this.relationPK_STMEMBER_STMEMBERTEST = base.Relations["PK_STMEMBER_STMEMBERTEST"];
            this._relationSTMEMBERPOINTS_STMEMBERSTMEMBERPOINTS = base.Relations["STMEMBERPOINTS$STMEMBERSTMEMBERPOINTS"];
            this.relationFK_Member_STMEMBERBARCODE = base.Relations["FK_Member_STMEMBERBARCODE"];
            this.relationFK_STSUB_STSUBOPTION = base.Relations["FK_STSUB_STSUBOPTION"];
            this.relationFK_STOPTION_STSUBoption = base.Relations["FK_STOPTION_STSUBoption"];
            this.relationFK_STMEMBERPAYOPTION_STMEMBER = base.Relations["FK_STMEMBERPAYOPTION_STMEMBER"];
            this.relationFK_STSUB_STSUBOWNER = base.Relations["FK_STSUB_STSUBOWNER"];
            this._relationSTMEMBER_STMEMBERATTACHMENT = base.Relations["STMEMBER$STMEMBERATTACHMENT"];
            this.relationFK_STMEMBERSUSPENDHISTORY_STMEMBER = base.Relations["FK_STMEMBERSUSPENDHISTORY_STMEMBER"];
            // Keys like this one, and the other FK__ keys below, are looked up verbatim. Nothing
            // in the method builds or splits them, so they must match the relation names held in
            // base.Relations exactly.
            this.relationFK__STSUBACTI__actio__2838E5BA = base.Relations["FK__STSUBACTI__actio__2838E5BA"];
            this.relationFK__STSUBACTI__sub_i__292D09F3 = base.Relations["FK__STSUBACTI__sub_i__292D09F3"];
            this._relationSTMEMBER_STMEMBERCONTRACT = base.Relations["STMEMBER$STMEMBERCONTRACT"];
            this.relationFK__STFEEDLIK__feed___0647B91C = base.Relations["FK__STFEEDLIK__feed___0647B91C"];
            // Shares its stem with STMEMBERLOG$STMEMBERSTMEMBERLOG near the top. The trailing 1
            // makes it a different key, bound to a different field.
            this._relationSTMEMBERLOG_STMEMBERSTMEMBERLOG1 = base.Relations["STMEMBERLOG$STMEMBERSTMEMBERLOG1"];
            this._relationSTMEMBERSET_STMEMBER1 = base.Relations["STMEMBERSET$STMEMBER1"];
            this.relationFK__STSUBACCE__sub_i__7E91EC4F = base.Relations["FK__STSUBACCE__sub_i__7E91EC4F"];
            this.relationFK__STSUBACCE__optio__044AC5A5 = base.Relations["FK__STSUBACCE__optio__044AC5A5"];
            this.relationFK__STSUBACCE__sub_i__02627D33 = base.Relations["FK__STSUBACCE__sub_i__02627D33"];
            // This key names STMEMBERSUSPENDPAY and STMEMBERSUSPEND, both among the tables bound
            // above. The lookup itself does not read those table fields, so it works even if one
            // of them came out null.
            this.relationFK_STMEMBERSUSPENDPAY_STMEMBERSUSPEND = base.Relations["FK_STMEMBERSUSPENDPAY_STMEMBERSUSPEND"];
            this.relationFK_STMEMBERSETTINGS_STMEMBER = base.Relations["FK_STMEMBERSETTINGS_STMEMBER"];
            // Digit-suffixed counterpart of the STMEMBERCREDIT key near the top. As with the other
            // numbered keys, each suffix is its own relation.
            this._relationSTMEMBERCREDIT_STMEMBERSTMEMBERCREDIT1 = base.Relations["STMEMBERCREDIT$STMEMBERSTMEMBERCREDIT1"];
            // Counterpart of FK_Member_STMEMBERBARCODE above. Only the trailing 1 separates the
            // two keys and their fields.
            this.relationFK_Member_STMEMBERBARCODE1 = base.Relations["FK_Member_STMEMBERBARCODE1"];
            this._relationSTMEMBERSET_STMEMBER2 = base.Relations["STMEMBERSET$STMEMBER2"];
            // Three keys share the FK__stactionu prefix. The last two differ only by a trailing 1,
            // so each must keep its exact string to land in the matching field.
            this.relationFK__stactionu__actio__314E4BC9 = base.Relations["FK__stactionu__actio__314E4BC9"];
            this.relationFK__stactionu__membe__305A2790 = base.Relations["FK__stactionu__membe__305A2790"];
            this.relationFK__stactionu__membe__305A27901 = base.Relations["FK__stactionu__membe__305A27901"];
            this.relationFK_STMEMBERPAYHISTORY_STMEMBER1 = base.Relations["FK_STMEMBERPAYHISTORY_STMEMBER1"];
            // The last assignment. The method returns without checking that any table or relation
            // field is non-null, so a name absent from the collections shows up only as a null
            // field when that field is later read.
            this.relationFK_STMEMBERHISTORY_STMEMBER2 = base.Relations["FK_STMEMBERHISTORY_STMEMBER2"];
        }
    }
}
#pragma warning restore 1591
