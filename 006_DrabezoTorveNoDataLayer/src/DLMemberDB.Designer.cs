namespace Drabezo.TorveNo.DataLayer {

	/// <summary>
	///Represents a strongly typed in-memory cache of data.
	///</summary>
	public partial class DLMember : global::System.Data.DataSet {

		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		protected override void ReadXmlSerializable(global::System.Xml.XmlReader reader) {
			if (this.DetermineSchemaSerializationMode(reader) != global::System.Data.SchemaSerializationMode.IncludeSchema) {
				this.ReadXml(reader);
				this.InitVars();
				return;
			}
			this.Reset();
			global::System.Data.DataSet ds = new global::System.Data.DataSet();
			ds.ReadXml(reader);
			if (ds.Tables["STMEMBER"] != null) {
				base.Tables.Add(new STMEMBERDataTable(ds.Tables["STMEMBER"]));
			}
			if (ds.Tables["STMEMBERCREDIT"] != null) {
				base.Tables.Add(new STMEMBERCREDITDataTable(ds.Tables["STMEMBERCREDIT"]));
			}
			if (ds.Tables["STMEMBERLOG"] != null) {
				base.Tables.Add(new STMEMBERLOGDataTable(ds.Tables["STMEMBERLOG"]));
			}
			if (ds.Tables["STMEMBERPAY"] != null) {
				base.Tables.Add(new STMEMBERPAYDataTable(ds.Tables["STMEMBERPAY"]));
			}
			if (ds.Tables["STMEMBERPOS"] != null) {
				base.Tables.Add(new STMEMBERPOSDataTable(ds.Tables["STMEMBERPOS"]));
			}
			if (ds.Tables["STMEMBERSUSPEND"] != null) {
				base.Tables.Add(new STMEMBERSUSPENDDataTable(ds.Tables["STMEMBERSUSPEND"]));
			}
			if (ds.Tables["STSUB"] != null) {
				base.Tables.Add(new STSUBDataTable(ds.Tables["STSUB"]));
			}
			if (ds.Tables["STMEMBERSET"] != null) {
				base.Tables.Add(new STMEMBERSETDataTable(ds.Tables["STMEMBERSET"]));
			}
			if (ds.Tables["STMEMBERFINGERPRINT"] != null) {
				base.Tables.Add(new STMEMBERFINGERPRINTDataTable(ds.Tables["STMEMBERFINGERPRINT"]));
			}
			if (ds.Tables["STMEMBERFILE"] != null) {
				base.Tables.Add(new STMEMBERFILEDataTable(ds.Tables["STMEMBERFILE"]));
			}
			if (ds.Tables["STMEMBERPAYHISTORY"] != null) {
				base.Tables.Add(new STMEMBERPAYHISTORYDataTable(ds.Tables["STMEMBERPAYHISTORY"]));
			}
			if (ds.Tables["STMEMBERHISTORY"] != null) {
				base.Tables.Add(new STMEMBERHISTORYDataTable(ds.Tables["STMEMBERHISTORY"]));
			}
			if (ds.Tables["STSUBHISTORY"] != null) {
				base.Tables.Add(new STSUBHISTORYDataTable(ds.Tables["STSUBHISTORY"]));
			}
			if (ds.Tables["STMEMBERHISTORYSEARCH"] != null) {
				base.Tables.Add(new STMEMBERHISTORYSEARCHDataTable(ds.Tables["STMEMBERHISTORYSEARCH"]));
			}
			if (ds.Tables["EmailDomains"] != null) {
				base.Tables.Add(new EmailDomainsDataTable(ds.Tables["EmailDomains"]));
			}
			if (ds.Tables["STMEMBERSETWAIT"] != null) {
				base.Tables.Add(new STMEMBERSETWAITDataTable(ds.Tables["STMEMBERSETWAIT"]));
			}
			if (ds.Tables["STINFOFIELDS"] != null) {
				base.Tables.Add(new STINFOFIELDSDataTable(ds.Tables["STINFOFIELDS"]));
			}
			if (ds.Tables["STSTATUS"] != null) {
				base.Tables.Add(new STSTATUSDataTable(ds.Tables["STSTATUS"]));
			}
			if (ds.Tables["STSUBSTATUS"] != null) {
				base.Tables.Add(new STSUBSTATUSDataTable(ds.Tables["STSUBSTATUS"]));
			}
			if (ds.Tables["STMEMBERLINK"] != null) {
				base.Tables.Add(new STMEMBERLINKDataTable(ds.Tables["STMEMBERLINK"]));
			}
			if (ds.Tables["STBANKBATCH"] != null) {
				base.Tables.Add(new STBANKBATCHDataTable(ds.Tables["STBANKBATCH"]));
			}
			if (ds.Tables["STBANKBATCHLINE"] != null) {
				base.Tables.Add(new STBANKBATCHLINEDataTable(ds.Tables["STBANKBATCHLINE"]));
			}
			if (ds.Tables["STMEMBERTEST"] != null) {
				base.Tables.Add(new STMEMBERTESTDataTable(ds.Tables["STMEMBERTEST"]));
			}
			if (ds.Tables["STTESTTYPE"] != null) {
				base.Tables.Add(new STTESTTYPEDataTable(ds.Tables["STTESTTYPE"]));
			}
			if (ds.Tables["STMEMBERPOINTS"] != null) {
				base.Tables.Add(new STMEMBERPOINTSDataTable(ds.Tables["STMEMBERPOINTS"]));
			}
			if (ds.Tables["STMEMBERBARCODE"] != null) {
				base.Tables.Add(new STMEMBERBARCODEDataTable(ds.Tables["STMEMBERBARCODE"]));
			}
			if (ds.Tables["STMEMBERCHIP"] != null) {
				base.Tables.Add(new STMEMBERCHIPDataTable(ds.Tables["STMEMBERCHIP"]));
			}
			if (ds.Tables["STSUBOPTION"] != null) {
				base.Tables.Add(new STSUBOPTIONDataTable(ds.Tables["STSUBOPTION"]));
			}
			if (ds.Tables["STOPTION"] != null) {
				base.Tables.Add(new STOPTIONDataTable(ds.Tables["STOPTION"]));
			}
			if (ds.Tables["STMEMBERPAYOPTION"] != null) {
				base.Tables.Add(new STMEMBERPAYOPTIONDataTable(ds.Tables["STMEMBERPAYOPTION"]));
			}
			if (ds.Tables["STSUBOWNER"] != null) {
				base.Tables.Add(new STSUBOWNERDataTable(ds.Tables["STSUBOWNER"]));
			}
			if (ds.Tables["STSUBGROUP"] != null) {
				base.Tables.Add(new STSUBGROUPDataTable(ds.Tables["STSUBGROUP"]));
			}
			if (ds.Tables["STMEMBERATTACHMENT"] != null) {
				base.Tables.Add(new STMEMBERATTACHMENTDataTable(ds.Tables["STMEMBERATTACHMENT"]));
			}
			if (ds.Tables["STMEMBERSUSPENDHISTORY"] != null) {
				base.Tables.Add(new STMEMBERSUSPENDHISTORYDataTable(ds.Tables["STMEMBERSUSPENDHISTORY"]));
			}
			if (ds.Tables["STACTION"] != null) {
				base.Tables.Add(new STACTIONDataTable(ds.Tables["STACTION"]));
			}
			if (ds.Tables["STACTIONITEM"] != null) {
				base.Tables.Add(new STACTIONITEMDataTable(ds.Tables["STACTIONITEM"]));
			}
			if (ds.Tables["STSUBACTION"] != null) {
				base.Tables.Add(new STSUBACTIONDataTable(ds.Tables["STSUBACTION"]));
			}
			if (ds.Tables["STMEMBERCONTRACT"] != null) {
				base.Tables.Add(new STMEMBERCONTRACTDataTable(ds.Tables["STMEMBERCONTRACT"]));
			}
			if (ds.Tables["STFEED"] != null) {
				base.Tables.Add(new STFEEDDataTable(ds.Tables["STFEED"]));
			}
			if (ds.Tables["STFEEDLIKE"] != null) {
				base.Tables.Add(new STFEEDLIKEDataTable(ds.Tables["STFEEDLIKE"]));
			}
			if (ds.Tables["STMEMBERLOGAnalytics"] != null) {
				base.Tables.Add(new STMEMBERLOGAnalyticsDataTable(ds.Tables["STMEMBERLOGAnalytics"]));
			}
			if (ds.Tables["STMEMBERAGEGROUP"] != null) {
				base.Tables.Add(new STMEMBERAGEGROUPDataTable(ds.Tables["STMEMBERAGEGROUP"]));
			}
			if (ds.Tables["STMEMBERSETAnalytics"] != null) {
				base.Tables.Add(new STMEMBERSETAnalyticsDataTable(ds.Tables["STMEMBERSETAnalytics"]));
			}
			if (ds.Tables["STSUBACCESS"] != null) {
				base.Tables.Add(new STSUBACCESSDataTable(ds.Tables["STSUBACCESS"]));
			}
			if (ds.Tables["STSUBACCESSDETAIL"] != null) {
				base.Tables.Add(new STSUBACCESSDETAILDataTable(ds.Tables["STSUBACCESSDETAIL"]));
			}
			if (ds.Tables["STMEMBERSUSPENDPAY"] != null) {
				base.Tables.Add(new STMEMBERSUSPENDPAYDataTable(ds.Tables["STMEMBERSUSPENDPAY"]));
			}
			if (ds.Tables["STMEMBERSETTINGS"] != null) {
				base.Tables.Add(new STMEMBERSETTINGSDataTable(ds.Tables["STMEMBERSETTINGS"]));
			}
			if (ds.Tables["STSUSPENDTYPE"] != null) {
				base.Tables.Add(new STSUSPENDTYPEDataTable(ds.Tables["STSUSPENDTYPE"]));
			}
			if (ds.Tables["STACTIONUSE"] != null) {
				base.Tables.Add(new STACTIONUSEDataTable(ds.Tables["STACTIONUSE"]));
			}
			if (ds.Tables["GETMEMBERCOUNTS"] != null) {
				base.Tables.Add(new GETMEMBERCOUNTSDataTable(ds.Tables["GETMEMBERCOUNTS"]));
			}
			if (ds.Tables["STMEMBERSEARCH"] != null) {
				base.Tables.Add(new STMEMBERSEARCHDataTable(ds.Tables["STMEMBERSEARCH"]));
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
	}
}
#pragma warning restore 1591
