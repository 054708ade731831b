/*
 * Writes single fields or groups of fields of one member row to SQL Server, with one public method
 * per prepared SqlCommand taken by fixed position (35 to 43) from the adapter's CommandCollection.
 * Every method follows the same path. It copies its arguments into the command's parameters by
 * position, turning a null reference or an empty Nullable into DBNull.Value, and always puts
 * member_id in the last slot. It then opens the command's connection if it isn't open, runs
 * ExecuteNonQuery, and closes the connection again only if it was Closed before the call.
 * Parameter values stay on the shared command objects after a call and are overwritten by the next
 * call to the same method.
 */
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {
	#region using

	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.Xml.Serialization;
	
	#endregion
	
	public partial class STMEMBERTableAdapter : global::System.ComponentModel.Component {
		
		/// <summary>
		/// Sets lang_id for the member given by member_id and passes datenow as a second value. It
		/// returns what ExecuteNonQuery reports, which for UPDATE, INSERT and DELETE statements is
		/// the number of affected rows. The method is virtual, so a subclass can replace it. The
		/// attributes mark it as a non-default Update method for data-binding designers and let the
		/// debugger step over it.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateLanguageId(string lang_id, System.Nullable<global::System.DateTime> datenow, int member_id) {
			// Index 35 selects the command for this query. Its parameters are filled purely by
			// position, so the order here (lang_id at 0, datenow at 1, member_id at 2) has to
			// follow the order in which that command declares them.
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[35];
			// A null string becomes DBNull.Value, which the database receives as NULL. An empty
			// string is not null and is sent as an empty string.
			if ((lang_id == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((string)(lang_id));
			}
			// datenow is not computed here. The caller supplies the timestamp, and an empty
			// Nullable is sent as NULL rather than being replaced by the current time.
			if ((datenow.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(datenow.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(member_id));
			// The state is captured before any Open call, so the finally block below can tell
			// whether this method or the caller opened the connection.
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			// ConnectionState is a flags enum, so the test checks only the Open bit. A state that
			// includes Open, such as Open together with Executing or Fetching, counts as already
			// open and is not reopened.
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				// Runs the statement once with the parameter values just assigned. An exception
				// from the server reaches the caller after the finally block has run.
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				// Only a connection that was Closed before the call is closed again. A caller that
				// opened the connection itself, for example to run several updates on it, still
				// finds it open afterwards. The close also happens when ExecuteNonQuery throws.
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Uses the same binding and connection handling as UpdateLanguageId, but the first value
		/// is a nullable int: length goes to index 0 of CommandCollection[36], datenow to 1 and
		/// member_id to 2.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateLength(System.Nullable<int> length, System.Nullable<global::System.DateTime> datenow, int member_id) {
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[36];
			// An empty length is sent as NULL, while 0 is a real value and is sent as 0. Callers
			// that mean "no length" must pass null, not 0.
			if ((length.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((int)(length.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			if ((datenow.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(datenow.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Stores new_mobile through CommandCollection[37]. The parameter order new_mobile,
		/// datenow, member_id matches UpdateLanguageId, so a null string and an empty datenow both
		/// become NULL.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateMobile(string new_mobile, System.Nullable<global::System.DateTime> datenow, int member_id) {
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[37];
			if ((new_mobile == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((string)(new_mobile));
			}
			if ((datenow.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(datenow.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Writes picture bytes, a hash string and a timestamp through CommandCollection[38], using
		/// four parameters with member_id at index 3. Unlike the other timestamped methods, the
		/// time argument here is named last_modified and sits at index 1, between the picture and
		/// its hash.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdatePicture(byte[] new_picture, System.Nullable<global::System.DateTime> last_modified, string picture_hash, int member_id) {
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[38];
			// A null array becomes NULL. A zero-length array is not null and is passed on as an
			// empty byte array.
			if ((new_picture == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((byte[])(new_picture));
			}
			if ((last_modified.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(last_modified.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			// picture_hash is taken as the caller gives it. Nothing here computes it from
			// new_picture or checks that the two agree, so a caller changing the picture must
			// supply a matching hash itself.
			if ((picture_hash == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((string)(picture_hash));
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			// The count from ExecuteNonQuery is passed back unchanged, with no check here on
			// whether it is 0 or more than 1.
			return returnValue;
		}
		
		/// <summary>
		/// Writes the group of SEPA mandate arguments in one statement from CommandCollection[39],
		/// using eight parameters with member_id at index 7. Apart from first_sepa and member_id,
		/// every argument may arrive as null or empty and is then sent as NULL.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateSepa(bool first_sepa, string sepa_mandate_id, System.Nullable<global::System.DateTime> sepa_signature, string fin_account_nbr, string fin_company, System.Nullable<bool> sepa_amendment, System.Nullable<int> sepa_mandate_status, int member_id) {
			// Index 0 takes first_sepa directly with no null branch, because a plain bool can't be
			// null; it always reaches the database as true or false.
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[39];
			((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((bool)(first_sepa));
			if ((sepa_mandate_id == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((string)(sepa_mandate_id));
			}
			// An empty sepa_signature is sent as NULL. A present one is passed to the parameter as
			// the DateTime the caller gave.
			if ((sepa_signature.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((System.DateTime)(sepa_signature.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
			}
			// fin_account_nbr and fin_company, at indexes 3 and 4, follow the null-to-NULL rule.
			// An empty string is sent as an empty string, not NULL.
			if ((fin_account_nbr == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = ((string)(fin_account_nbr));
			}
			if ((fin_company == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = ((string)(fin_company));
			}
			// sepa_amendment is a nullable bool here, so a missing value is sent as NULL, which is
			// distinct from false. UpdateSepaAmentment takes an argument of the same name and type
			// on its own.
			if ((sepa_amendment.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = ((bool)(sepa_amendment.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
			}
			// An empty sepa_mandate_status is sent as NULL, which is distinct from a status of 0.
			if ((sepa_mandate_status.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = ((int)(sepa_mandate_status.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Sets sepa_amendment alone through CommandCollection[40]. Unlike UpdateSepa and the
		/// timestamped methods, it passes no datenow, just two parameters: sepa_amendment at 0 and
		/// member_id at 1.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateSepaAmentment(System.Nullable<bool> sepa_amendment, int member_id) {
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[40];
			// Three outcomes are possible: true, false, or NULL when the Nullable is empty.
			if ((sepa_amendment.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((bool)(sepa_amendment.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Writes the full set of member arguments in one statement from CommandCollection[41]: 53
		/// value parameters followed by member_id at index 53, 54 in all. The info fields are not
		/// contiguous. info_1 to info_5 occupy 14 to 18, status_id through parent_member_id fill 19
		/// to 24, and info_6 to info_30 resume at 25. So info_n for n of 6 or more sits at n + 19;
		/// for example, info_30 is at 49.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateSimple(string name, string surname, string street, string city, string zip, System.Nullable<global::System.DateTime> birthday, string telephone, string mobile_nbr, string email, string note, int male, string barcode, System.DateTime created_on, System.Nullable<global::System.DateTime> block_reservations_end, string info_1, string info_2, string info_3, string info_4, string info_5, System.Nullable<int> status_id, string lang_id, string national_id, int owner, bool newsletter, System.Nullable<int> parent_member_id, string info_6, string info_7, string info_8, string info_9, string info_10, string info_11, string info_12, string info_13, string info_14, string info_15, string info_16, string info_17, string info_18, string info_19, string info_20, string info_21, string info_22, string info_23, string info_24, string info_25, string info_26, string info_27, string info_28, string info_29, string info_30, string created_by, string country_code, System.Nullable<global::System.DateTime> datenow, int member_id) {
			// Most string arguments follow the null-to-NULL rule; value-typed arguments and
			// barcode are the exceptions below.
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[41];
			if ((name == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((string)(name));
			}
			if ((surname == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((string)(surname));
			}
			if ((street == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((string)(street));
			}
			if ((city == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = ((string)(city));
			}
			if ((zip == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = ((string)(zip));
			}
			if ((birthday.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = ((System.DateTime)(birthday.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
			}
			if ((telephone == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = ((string)(telephone));
			}
			if ((mobile_nbr == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = ((string)(mobile_nbr));
			}
			if ((email == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = ((string)(email));
			}
			// After note comes male, an int with no null case, so 0 is stored as a value and never
			// becomes NULL.
			if ((note == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = ((string)(note));
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = ((int)(male));
			// barcode is the only argument in this file that rejects null: it throws
			// ArgumentNullException before the command runs. Parameters 0 to 10 have already been
			// written onto the shared command by then, but nothing is sent to the database and the
			// connection is not touched.
			if ((barcode == null)) {
				throw new global::System.ArgumentNullException("barcode");
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = ((string)(barcode));
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[12])).Value = ((System.DateTime)(created_on));
			// created_on, assigned just above, is a plain DateTime and is always sent as a value.
			// block_reservations_end may be NULL when its Nullable is empty.
			if ((block_reservations_end.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[13])).Value = ((System.DateTime)(block_reservations_end.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[13])).Value = global::System.DBNull.Value;
			}
			if ((info_1 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = ((string)(info_1));
			}
			if ((info_2 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = ((string)(info_2));
			}
			if ((info_3 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[16])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[16])).Value = ((string)(info_3));
			}
			if ((info_4 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[17])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[17])).Value = ((string)(info_4));
			}
			if ((info_5 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[18])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[18])).Value = ((string)(info_5));
			}
			// status_id is a nullable int; an empty value becomes NULL, which is distinct from 0.
			if ((status_id.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[19])).Value = ((int)(status_id.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[19])).Value = global::System.DBNull.Value;
			}
			// lang_id here follows the same type and null rule as the lang_id argument of
			// UpdateLanguageId.
			if ((lang_id == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[20])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[20])).Value = ((string)(lang_id));
			}
			// After national_id come owner (int) and newsletter (bool) with no null checks, so
			// both always reach the database as values.
			if ((national_id == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[21])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[21])).Value = ((string)(national_id));
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[22])).Value = ((int)(owner));
			((global::System.Data.Common.DbParameter)(command.Parameters[23])).Value = ((bool)(newsletter));
			// parent_member_id, at index 24, is the last parameter before the info fields resume.
			// An empty Nullable is sent as NULL rather than 0.
			if ((parent_member_id.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[24])).Value = ((int)(parent_member_id.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[24])).Value = global::System.DBNull.Value;
			}
			// info_6 continues at index 25 because positions 19 to 24 went to status_id, lang_id,
			// national_id, owner, newsletter and parent_member_id. Inserting a new argument
			// anywhere above shifts every later index.
			if ((info_6 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[25])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[25])).Value = ((string)(info_6));
			}
			if ((info_7 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[26])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[26])).Value = ((string)(info_7));
			}
			if ((info_8 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[27])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[27])).Value = ((string)(info_8));
			}
			if ((info_9 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[28])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[28])).Value = ((string)(info_9));
			}
			if ((info_10 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[29])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[29])).Value = ((string)(info_10));
			}
			if ((info_11 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[30])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[30])).Value = ((string)(info_11));
			}
			if ((info_12 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[31])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[31])).Value = ((string)(info_12));
			}
			if ((info_13 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[32])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[32])).Value = ((string)(info_13));
			}
			if ((info_14 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[33])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[33])).Value = ((string)(info_14));
			}
			if ((info_15 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[34])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[34])).Value = ((string)(info_15));
			}
			if ((info_16 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[35])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[35])).Value = ((string)(info_16));
			}
			if ((info_17 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[36])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[36])).Value = ((string)(info_17));
			}
			if ((info_18 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[37])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[37])).Value = ((string)(info_18));
			}
			if ((info_19 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[38])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[38])).Value = ((string)(info_19));
			}
			if ((info_20 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[39])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[39])).Value = ((string)(info_20));
			}
			if ((info_21 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[40])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[40])).Value = ((string)(info_21));
			}
			if ((info_22 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[41])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[41])).Value = ((string)(info_22));
			}
			if ((info_23 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[42])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[42])).Value = ((string)(info_23));
			}
			if ((info_24 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[43])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[43])).Value = ((string)(info_24));
			}
			if ((info_25 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[44])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[44])).Value = ((string)(info_25));
			}
			if ((info_26 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[45])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[45])).Value = ((string)(info_26));
			}
			if ((info_27 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[46])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[46])).Value = ((string)(info_27));
			}
			if ((info_28 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[47])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[47])).Value = ((string)(info_28));
			}
			if ((info_29 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[48])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[48])).Value = ((string)(info_29));
			}
			if ((info_30 == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[49])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[49])).Value = ((string)(info_30));
			}
			// created_by may be NULL even though created_on cannot. A null created_by is sent as
			// NULL.
			if ((created_by == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[50])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[50])).Value = ((string)(created_by));
			}
			if ((country_code == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[51])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[51])).Value = ((string)(country_code));
			}
			// datenow is the second-to-last parameter, at 52, directly before member_id.
			if ((datenow.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[52])).Value = ((System.DateTime)(datenow.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[52])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[53])).Value = ((int)(member_id));
			// All 54 values go out in this single execution. This method has no way to update only
			// a subset of its arguments, so callers must pass current values for fields they don't
			// mean to change.
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Writes sportmed_number through CommandCollection[42]. Like UpdateSepaAmentment, it takes
		/// no timestamp: just the value at index 0 and member_id at 1.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateSportMedNumber(System.Nullable<int> sportmed_number, int member_id) {
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[42];
			// An empty Nullable is sent as NULL rather than 0.
			if ((sportmed_number.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((int)(sportmed_number.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Writes webshop_id through CommandCollection[43], the highest index used in this class,
		/// in the same shape as UpdateMobile: datenow at 1 and member_id at 2.
		/// </summary>
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
		[global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
		[global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
		public virtual int UpdateWebshopId(string webshop_id, System.Nullable<global::System.DateTime> datenow, int member_id) {
			global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[43];
			// A null webshop_id is sent as NULL, and an empty string as an empty string.
			if ((webshop_id == null)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((string)(webshop_id));
			}
			if ((datenow.HasValue == true)) {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(datenow.Value));
			}
			else {
				((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
			}
			((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(member_id));
			global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
			if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
						!= global::System.Data.ConnectionState.Open)) {
				command.Connection.Open();
			}
			int returnValue;
			try {
				returnValue = command.ExecuteNonQuery();
			}
			finally {
				// Here too, the connection is closed only when this call opened it from the Closed
				// state, including when ExecuteNonQuery fails.
				if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
					command.Connection.Close();
				}
			}
			return returnValue;
		}
	}
}
#pragma warning restore 1591
