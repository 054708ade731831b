/*
 * Reads worksheet rows (row 0 is the header) and, through a mapping from each spreadsheet column
 * to a target name, turns every later row into a member with an optional subscription payment or
 * into a sales lead; it also attaches picture files to members by the number in the file name.
 * Cell values are read through Column, Cell and Text, which yield an empty text or null for any
 * unmapped column. Each row runs in its own try block, so one bad row is logged through the log
 * callback and the next row still runs. GuessMapping only suggests targets from header captions
 * and does not depend on any instance state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{

	/// <summary>
	/// Imports members with a subscription, leads and member pictures.
	/// One worksheet row is one member or lead; the mapping gives the
	/// target column of each spreadsheet column.
	/// </summary>
	public class MemberImport : BusinessObject
	{
		// a birth date that was not read
		private static readonly DateTime NoBirthDate = new DateTime(2000, 1, 1);

		/// <summary>
		/// Worksheet rows as cell arrays; index 0 is taken as the header, so the imports start
		/// reading at index 1.
		/// </summary>
		private readonly IList<object[]> mRows;
		// the target column of each spreadsheet column ("" = not imported)
		private readonly IList<string> mMapping;
		/// <summary>
		/// Receives every progress and error message; the constructor replaces a null callback with
		/// one that does nothing, so calls never need a null check.
		/// </summary>
		private readonly Action<string, MemberImportLogKind> mLog;
		// dates are read and written as dd/MM/yyyy
		private readonly CultureInfo mCulture;

		/// <summary>
		/// The target columns a spreadsheet column can be mapped to
		/// </summary>
		public static readonly string[] MappingTargets = new string[] {
			string.Empty, "ID", "NAME", "FIRSTNAME", "STREET", "ZIP", "PLACE",
			"TELEPHONE", "MOBILE", "EMAIL", "NOTE", "MALE", "DATEOFBIRTH", "BARCODE",
			"CREATEDON", "CREATEDBY", "LASTVISIT", "IBAN", "BIC",
			// the free info labels (20x)
			"INFO1", "INFO2", "INFO3", "INFO4", "INFO5", "INFO6", "INFO7", "INFO8",
			"INFO9", "INFO10", "INFO11", "INFO12", "INFO13", "INFO14", "INFO15", "INFO16", "INFO17", "INFO18", "INFO19", "INFO20",
			"NUMBEROFVISITS",
			// the subscription columns
			"SUBSCRIPTION", "SUBSCRIPTIONSTART", "SUBSCRIPTIONEND",
			"SUBSCRIPTIONENDFINAL", "SUBSCRIPTIONAMOUNT",
			"SUBSCRIPTIONREMAINDER", "SUBSCRIPTIONTURNS", "SUBSCRIPTIONTURNSLEFT",
			"STATUS", "SEPAMANDATEID", "SEPAMANDATEDATE",
			// the lead import
			"LEADSTATUS", "LEADRESULT"
		};

		/// <summary>
		/// Suggest a target column from a header caption
		/// </summary>
		public static string GuessMapping(object aCaption)
		{
			// Every rule below is checked in turn, and a later match overwrites an earlier one.
			// "STARTDATUM" first becomes CREATEDON and then SUBSCRIPTIONSTART, and "LEADSTATUS"
			// becomes STATUS and then LEADSTATUS. Reordering these lines changes the suggestions.
			if (aCaption == null || aCaption is DBNull) return string.Empty;
			string original = aCaption.ToString();
			string caption = original.ToUpper();
			string target = string.Empty;
			// uniqueID caption most vary per export-setup
			if (original.Replace(" ", "").ToUpper().Contains("LIDN") || caption == "ID" || caption == "NUMMER" || caption == "KLANTNR" || caption == "KLANT NR" || caption == "MEMBER_ID" || caption == "CODE" || original.ToLower().Contains("ro de membre")) target = "ID";
			if (caption == "NAAM" || caption == "NOM" || caption == "NAME" || caption == "FAMILIENAAM" || caption == "ACHTERNAAM" || caption == "NOM DE FAMILLE") target = "NAME";
			if (caption.Trim().Contains("FIRSTNA") || caption.Trim().Contains("VOORNA") || caption == "PRÉNOM") target = "FIRSTNAME";
			// Any caption that contains MALE matches, so "FEMALE" maps to MALE as well.
			if (caption == "GESLACHT" || caption.Contains("SEX") || caption.Contains("MALE")) target = "MALE";
			if (Has(caption, "ADRES", "STRAAT", "STREET")) target = "STREET";
			if (Has(caption, "BIRTH", "GEBOOR", "NAISSANCE", "VERJAAR")) target = "DATEOFBIRTH";
			if (Has(caption, "CITY", "STAD", "PLAATS", "GEMEENTE", "VILLE")) target = "PLACE";
			// A caption containing INFO maps to NOTE, not to one of the INFO1 to INFO20 targets,
			// which have no caption rule.
			if (Has(caption, "MEMO", "INFO", "OPMERK")) target = "NOTE";
			if (Has(caption, "BARCODE", "MIFARE")) target = "BARCODE";
			if (Has(caption, "START", "AANMAAK", "CREATED", "D'INSCRIPTION", "MEMBER SINCE", "MEMBRE DEPUIS", "LID SINDS")) target = "CREATEDON";
			if (Has(caption, "MAIL")) target = "EMAIL";
			if (Has(caption, "IBAN", "BANK", "REKENING")) target = "IBAN";
			if (Has(caption, "CREATEDBY", "GEMAAKT DOOR")) target = "CREATEDBY";
			if (Has(caption, "LASTVISIT", "LAATSTE BEZOEK")) target = "LASTVISIT";
			if (Has(caption, "NUMBEROFVISITS")) target = "NUMBEROFVISITS";
			if (Has(caption, "BIC")) target = "BIC";
			if (Has(caption, "ZIP", "POST", "C.P")) target = "ZIP";
			if (Has(caption, "TELE", "TÉL", "PHONE")) target = "TELEPHONE";
			if (Has(caption, "MOBI", "GSM", "PORTABLE")) target = "MOBILE";
			if (Has(caption, "ABO", "LIDMAATSCHAP")) target = "SUBSCRIPTION";
			if (Has(caption, "BEDRAG", "PRIX", "MONTANT", "PRIJS")) target = "SUBSCRIPTIONAMOUNT";
			if (Has(caption, "START", "BEGIN")) target = "SUBSCRIPTIONSTART";
			if (Has(caption, "EIND", "FIN")) target = "SUBSCRIPTIONEND";
			if (Has(caption, "BEZOEKEN", "BEURT", "NOMBRE DE VISIT")) target = "SUBSCRIPTIONTURNSLEFT";
			if (Has(caption, "REMAINDER", "SALDE")) target = "SUBSCRIPTIONREMAINDER";
			if (Has(caption, "STATUS")) target = "STATUS";
			// For SEPA captions both words must be present, e.g. "SEPA ID". The second alternative
			// needs only a single substring.
			if ((caption.Contains("SEPA") && caption.Contains("ID")) || caption.Contains("MNDTID")) target = "SEPAMANDATEID";
			if ((caption.Contains("SEPA") && caption.Contains("DATE")) || caption.Contains("DTOFSGNTR")) target = "SEPAMANDATEDATE";
			if (Has(caption, "LEADSTATUS")) target = "LEADSTATUS";
			if (Has(caption, "RESULT")) target = "LEADRESULT";
			return target;
		}

		/// <summary>
		/// Case-sensitive substring test; GuessMapping passes captions it has already upper-cased.
		/// </summary>
		private static bool Has(string aText, params string[] aParts)
		{
			foreach (string part in aParts) {
				if (aText.Contains(part)) return true;
			}
			return false;
		}

		/// <summary>
		/// An import of the given worksheet rows; aMapping holds the target
		/// column of each spreadsheet column
		/// </summary>
		public MemberImport(ConnectedUser aConnectedUser, IList<object[]> aRows, IList<string> aMapping, Action<string, MemberImportLogKind> aLog)
		{
			// A null row list or mapping becomes an empty list, so every column lookup returns -1
			// and every import loop runs zero times.
			ConnectedUser = aConnectedUser;
			mRows = aRows ?? new List<object[]>();
			mMapping = aMapping ?? new List<string>();
			mLog = aLog ?? delegate (string s, MemberImportLogKind k) { };
			// The culture returned by GetCultureInfo is read-only, and setting its
			// ShortDatePattern would throw. The clone is writable, so "03/04/2020" parses as 3
			// April.
			mCulture = (CultureInfo)CultureInfo.GetCultureInfo("en-US").Clone();
			mCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
		}

		/// <summary>
		/// An import without worksheet rows, e.g. of member pictures
		/// </summary>
		public MemberImport(ConnectedUser aConnectedUser, Action<string, MemberImportLogKind> aLog)
			: this(aConnectedUser, null, null, aLog)
		{
		}

		/// <summary>
		/// Gives the last row index to read. With 101 rows (header plus 100), aMax 0 gives 100 and
		/// aMax 50 gives 50. An empty sheet gives 0, so the loops starting at 1 do not run.
		/// </summary>
		private int LastRow(int aMax)
		{
			// aMax 0 reads the whole sheet
			int last = mRows.Count - 1;
			if (aMax > 0 && aMax < last) last = aMax;
			return Math.Max(last, 0);
		}

		/// <summary>
		/// Import all members of the worksheet: aAutoCreateSubscriptionTypes
		/// creates missing subscription types by the name in the file;
		/// aOnlyWhenNoSubscription imports a member's subscription only
		/// when the member has none in this database yet
		/// </summary>
		public int ImportMembers(bool aAutoCreateSubscriptionTypes, bool aOnlyWhenNoSubscription, int aMax, string aEmployee, int aOwnerId)
		{
			// Source columns are looked up once before the row loop; a target that is not mapped
			// gives -1, and its cells then read as null or as an empty text.
			int colId = Column("ID");
			int colName = Column("NAME");
			int colFirstname = Column("FIRSTNAME");
			int colBirth = Column("DATEOFBIRTH");
			int colStreet = Column("STREET");
			int colCity = Column("PLACE");
			int colZip = Column("ZIP");
			int colMale = Column("MALE");
			int colEmail = Column("EMAIL");
			int colMobile = Column("MOBILE");
			int colPhone = Column("TELEPHONE");
			int colNote = Column("NOTE");
			int colCreatedOn = Column("CREATEDON");
			int colCreatedBy = Column("CREATEDBY");
			int colVisits = Column("NUMBEROFVISITS");
			int colLastVisit = Column("LASTVISIT");
			int colBarcode = Column("BARCODE");
			int[] colInfo = new int[20];
			for (int infoIndex = 0; infoIndex < 20; infoIndex++) colInfo[infoIndex] = Column("INFO" + (infoIndex + 1));
			int colIban = Column("IBAN");
			int colBic = Column("BIC");
			int colSub = Column("SUBSCRIPTION");
			int colStart = Column("SUBSCRIPTIONSTART");
			int colEnd = Column("SUBSCRIPTIONEND");
			int colEndFinal = Column("SUBSCRIPTIONENDFINAL");
			int colAmount = Column("SUBSCRIPTIONAMOUNT");
			int colRemainder = Column("SUBSCRIPTIONREMAINDER");
			int colTurns = Column("SUBSCRIPTIONTURNS");
			int colTurnsLeft = Column("SUBSCRIPTIONTURNSLEFT");
			int colStatus = Column("STATUS");
			int colSepaMandate = Column("SEPAMANDATEID");
			int colSepaDate = Column("SEPAMANDATEDATE");

			// The employee becomes the default creator of each row when the sheet has no CREATEDBY
			// value.
			string employee = aEmployee ?? string.Empty;
			int last = LastRow(aMax);
			// Both table adapters live for the whole loop and are disposed when it ends, even when
			// rows fail.
			using (DLMemberTableAdapters.STMEMBERTableAdapter members = TableAdapters.MemberTableAdapter)
			using (DLMemberTableAdapters.STMEMBERPAYTableAdapter memberpays = TableAdapters.MemberPayTableAdapter)
			for (int row = 1; row <= last; row++) {
				// Reset for each row so error messages name the id of the current row; it stays 0
				// when the failure happens before an id is found.
				int existingId = 0;
				string createdBy = employee;
				try {
					double number;
					// A numeric id cell is used as the member id, and doubles are rounded by
					// Convert.ToInt32, e.g. 97.0 gives 97. Without one, the database supplies the
					// next free id, or 1 when it returns null.
					if (colId >= 0 && IsNumber(Cell(row, colId), out number)) {
						existingId = Convert.ToInt32(number);
					} else {
						// no id in the row: the next free Id
						int? newId = members.GetNextFreeMemberId();
						existingId = newId ?? 1;
					}
					string name = Capitalize(Text(row, colName));
					string firstname = Capitalize(Text(row, colFirstname));
					DateTime birth = NoBirthDate;
					DateTime parsed;
					// Birth dates outside the years 1900 to 2100 keep the NoBirthDate value, which
					// UpdateExisting treats as "not read".
					if (TryDate(Cell(row, colBirth), out parsed) && parsed.Year >= 1900 && parsed.Year <= 2100) birth = parsed;
					string street = Text(row, colStreet);
					string city = Text(row, colCity);
					string zip = Text(row, colZip);
					string iban = Text(row, colIban).Replace(" ", "").Trim();
					string bic = Text(row, colBic).Replace(" ", "").Trim();
					// A present cell replaces the employee even when its text is blank. The
					// resulting creator is passed on to the subscription payment too.
					if (Cell(row, colCreatedBy) != null) createdBy = Text(row, colCreatedBy);
					// Creation and last-visit dates before 1900 or unreadable fall back to Now.
					// This also catches time-only strings, which TryDate gives a year-1 date.
					DateTime createdOn = TryDate(Cell(row, colCreatedOn), out parsed) && parsed.Year >= 1900 ? parsed : Now;
					DateTime lastVisit = TryDate(Cell(row, colLastVisit), out parsed) && parsed.Year >= 1900 ? parsed : Now;
					int numberOfVisits = IsNumber(Cell(row, colVisits), out number) ? Convert.ToInt32(number) : 0;
					// male unless the cell says otherwise
					bool isMale = true;
					object male = Cell(row, colMale);
					if (male != null) {
						string m = ToText(male);
						// A cell of 1 or a text starting with M or H gives male; any other present
						// value gives female, including a blank text cell. "Man" gives male, while
						// "F", "Vrouw" and "0" give female.
						isMale = IsOne(male) || m.ToUpper().StartsWith("M") || m.ToUpper().StartsWith("H");
						if (isMale) {
							if (m.ToUpper().Contains("VROUW") || m.StartsWith("F")) {
								isMale = false;
							}
						}
					}
					string email = Text(row, colEmail);
					// Separators are removed, and a leading 4 or 32 gets a 0 or + prefix, e.g.
					// "475 12.34.56" becomes "0475123456".
					string mobile = NormalizeMobile(Text(row, colMobile));
					int statusId = 0;
					string statusText = Text(row, colStatus);
					if (statusText.Length > 0) {
						// An unknown status description leaves statusId at 0, which UpdateExisting
						// treats as "keep the member's status".
						Status statusRow = ConnectedUser.Statusses.FindByDescription(statusText);
						if (statusRow != null) statusId = statusRow.Id;
					}
					string note = Text(row, colNote);
					string phone = Text(row, colPhone);
					string barcode = Text(row, colBarcode);
					string[] info = new string[20];
					for (int infoIndex = 0; infoIndex < 20; infoIndex++) info[infoIndex] = Text(row, colInfo[infoIndex]);
					string sepaMandate = Text(row, colSepaMandate);
					// Without a readable mandate date the SEPA mandate gets today's date without a
					// time.
					DateTime sepaDate = TryDate(Cell(row, colSepaDate), out parsed) && parsed.Year >= 1900 ? parsed : Now.Date;
					// An empty barcode and a barcode that the database already finds on a member
					// both become the member id. UpdateExisting skips a barcode equal to the id,
					// so in those cases an existing member keeps its barcode.
					if (barcode.Length == 0) barcode = existingId.ToString();
					// a barcode already in use falls back to the member id
					int? uidOwner = members.GetMemberIdByBarcode(barcode);
					if (uidOwner != null) barcode = existingId.ToString();
					// an existing member is updated instead of inserted
					Member existing = null;
					try {
						// If constructing the Member for this id throws, the row is treated as a
						// new member and inserted.
						existing = new Member(ConnectedUser, existingId, false, 0);
					} catch (Exception) {
						existing = null;
					}
					if (existing != null) {
						using (existing) {
							mLog("MemberId already exists : " + existingId, MemberImportLogKind.Info);
							UpdateExisting(existing, members, existingId, name, firstname, street, city, zip, phone, birth, mobile, email, note, barcode, info, iban, bic, numberOfVisits, createdBy, sepaMandate, sepaDate, statusId);
							mLog("Updated changed fields: " + existingId + ": " + existing.FullName, MemberImportLogKind.Info);
						}
					} else {
						// split a combined name at its first space
						if (name.Contains(" ") && firstname.Length == 0) {
							firstname = name.Substring(name.IndexOf(" ")).Trim();
							name = name.Substring(0, name.IndexOf(" ")).Trim();
						} else if (firstname.Contains(" ") && name.Length == 0) {
							name = firstname.Substring(firstname.IndexOf(" ")).Trim();
							firstname = firstname.Substring(0, firstname.IndexOf(" ")).Trim();
						}
						// Positional call whose order must match the adapter signature. Info 1 to
						// 5 follow the visit count, info 6 to 10 follow the owner block, and info
						// 11 to 20 come after the single false.
						members.InsertMember(existingId, name, firstname, street, city, zip, birth, createdOn, phone, mobile, email,
							note, barcode, isMale ? 1 : 0, lastVisit, 0m, createdBy, (DateTime?)null, numberOfVisits,
							info[0], info[1], info[2], info[3], info[4],
							statusId, // memberstatus
							GetParameterValue("club_culture", 0), 0, (string)null,
							aOwnerId, true, (int?)null,
							info[5], info[6], info[7], info[8], info[9],
							false,
							info[10], info[11], info[12], info[13], info[14], info[15], info[16], info[17], info[18], info[19],
							string.Empty, 0,
							string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
							string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						mLog("Insert: " + existingId + ": " + name + " " + firstname, MemberImportLogKind.Info);
						// A new member without a mandate id in the sheet gets its member id as the
						// mandate id.
						if (sepaMandate.Length == 0) sepaMandate = existingId.ToString();
						// The sign type is 1 only when both IBAN and BIC are present, and 0
						// otherwise.
						int memberSignType = iban.Length > 0 && bic.Length > 0 ? 1 : 0;
						members.UpdateSepa(false, sepaMandate, sepaDate, iban, bic, false, memberSignType, existingId);
					}
				} catch (Exception ex) {
					// The subscription step below has its own try block, so it still runs after a
					// failed member step, using whatever id was assigned before the failure.
					mLog("Error ID " + existingId + ": " + ex.Message, MemberImportLogKind.Error);
				}
				// the subscription of the member
				try {
					object subscription = Cell(row, colSub);
					if (subscription != null) ImportSubscription(row, existingId, ToText(subscription), aAutoCreateSubscriptionTypes, aOnlyWhenNoSubscription, aOwnerId, createdBy, memberpays, colStart, colEnd, colEndFinal, colAmount, colRemainder, colTurns, colTurnsLeft);
				} catch (Exception ex) {
					mLog("Error Subscription with ID " + existingId + ": " + ex.Message, MemberImportLogKind.Error);
				}
			}
			// Returns the last row index read, i.e. the number of rows attempted, not the number
			// that succeeded.
			return last;
		}

		private void UpdateExisting(Member mMember, Drabezo.TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERTableAdapter members, int aId,
			string aName, string aFirstname, string aStreet, string aCity, string aZip, string aTel, DateTime aBirthDate,
			string aMobile, string aEmail, string aNote, string aBarcode, string[] aInfo,
			string aIBAN, string aBIC, int aNbrOfVisits, string aCreatedBy, string aSepaMandate, DateTime aSepaDate, int aStatusId)
		{
			// Only non-empty sheet values overwrite the member, so a blank cell never clears
			// stored data.
			if (aName.Length > 0) mMember.Name = aName;
			if (aFirstname.Length > 0) mMember.Firstname = aFirstname;
			if (aStreet.Length > 0) mMember.AddressLine = aStreet;
			if (aCity.Length > 0) mMember.City = aCity;
			if (aZip.Length > 0) mMember.Zip = aZip;
			if (aTel.Length > 0) mMember.TelephoneNumber = aTel;
			if (aBirthDate != NoBirthDate) mMember.BirthDate = aBirthDate;
			if (aMobile.Length > 0) mMember.MobileNumber = aMobile;
			if (aEmail.Length > 0) mMember.EmailAddress = aEmail;
			if (aNote.Length > 0) mMember.Note = aNote;
			// A barcode equal to the member id is the fallback set by ImportMembers, and it is not
			// written.
			if (aBarcode.Length > 0 && aBarcode != aId.ToString()) mMember.Barcode = aBarcode;
			// filled info labels overwrite the member's
			if (aInfo[0].Length > 0) mMember.Info1 = aInfo[0];
			if (aInfo[1].Length > 0) mMember.Info2 = aInfo[1];
			if (aInfo[2].Length > 0) mMember.Info3 = aInfo[2];
			if (aInfo[3].Length > 0) mMember.Info4 = aInfo[3];
			if (aInfo[4].Length > 0) mMember.Info5 = aInfo[4];
			if (aInfo[5].Length > 0) mMember.Info6 = aInfo[5];
			if (aInfo[6].Length > 0) mMember.Info7 = aInfo[6];
			if (aInfo[7].Length > 0) mMember.Info8 = aInfo[7];
			if (aInfo[8].Length > 0) mMember.Info9 = aInfo[8];
			if (aInfo[9].Length > 0) mMember.Info10 = aInfo[9];
			if (aInfo[10].Length > 0) mMember.Info11 = aInfo[10];
			if (aInfo[11].Length > 0) mMember.Info12 = aInfo[11];
			if (aInfo[12].Length > 0) mMember.Info13 = aInfo[12];
			if (aInfo[13].Length > 0) mMember.Info14 = aInfo[13];
			if (aInfo[14].Length > 0) mMember.Info15 = aInfo[14];
			if (aInfo[15].Length > 0) mMember.Info16 = aInfo[15];
			if (aInfo[16].Length > 0) mMember.Info17 = aInfo[16];
			if (aInfo[17].Length > 0) mMember.Info18 = aInfo[17];
			if (aInfo[18].Length > 0) mMember.Info19 = aInfo[18];
			if (aInfo[19].Length > 0) mMember.Info20 = aInfo[19];
			// A missing BIC is derived from the IBAN; when the conversion does not return OK, the
			// BIC stays empty.
			if (aIBAN.Length > 0 && aBIC.Length == 0) {
				ReturnModel result = ClubUtilities.ConvertBBAN2BIC(aIBAN);
				if (result.ReturnCode == ReturnCodes.OK) aBIC = result.Message;
			}
			// The bank details are written through the adapter only when the IBAN differs from the
			// stored one. That write uses the member id as mandate id and today's date, and it
			// happens before the member's own Update call.
			if (aIBAN.Length > 0 && (mMember.IBAN ?? "") != aIBAN)
				members.UpdateSepa(false, aId.ToString(), Now.Date, aIBAN, aBIC, false, 0, aId);
			if (aNbrOfVisits > 0) mMember.CountVisits = aNbrOfVisits;
			if (aCreatedBy.Length > 0) mMember.CreatedBy = aCreatedBy;
			// A mandate id from the sheet goes through the member's own SEPA update, with the
			// mandate date read from the row.
			if (aSepaMandate.Length > 0) mMember.UpdateSepa(aSepaMandate, aIBAN, aBIC, false, aSepaDate, false, "Import", -1);
			if (aStatusId > 0) mMember.StatusId = aStatusId;
			// All property changes above are saved together by this single Update call.
			mMember.Update("Import Members");
		}

		private void ImportSubscription(int aRow, int aId, string aSubText, bool aAutoCreate, bool aOnlyWhenNoSubscription, int aOwnerId, string aCreatedBy,
			DLMemberTableAdapters.STMEMBERPAYTableAdapter aPays, int aStartCol, int aEndCol, int aEndFinalCol, int aAmountCol, int aRemainderCol, int aTurnsCol, int aTurnsLeftCol)
		{
			// Spaces are stripped before any comparison, so "10 beurten" in the sheet matches a
			// type described as "10beurten".
			string subText = aSubText.Replace(" ", "");
			bool foundSub = false;
			// A cell of "0" never creates a type. A type is created only when no existing
			// description matches, and it keeps the original spaced text as its description.
			if (aAutoCreate && subText != "0") {
				foreach (Subscription subscription in ConnectedUser.Subscriptions) {
					if (SameDescription(subscription, subText)) foundSub = true;
				}
				if (!foundSub) {
					CreateSubscriptionType(aSubText, subText);
					mLog("New Subscription TYPE: " + aSubText, MemberImportLogKind.NewSubscriptionType);
					// The cached list is cleared before the lookup below reads
					// ConnectedUser.Subscriptions again.
					ConnectedUser.Subscriptions = null;
				}
			}
			using (Member member = new Member(ConnectedUser, aId, false, 0)) {
				// A member that already has any subscription rows gets nothing, and nothing is
				// logged.
				if (aOnlyWhenNoSubscription && member.Subscriptions.GetData.Rows.Count != 0) return;
				foreach (Subscription subscription in ConnectedUser.Subscriptions) {
					if (SameDescription(subscription, subText)) {
						foundSub = true;
						DateTime start = Now.Date;
						DateTime? end = Now.Date;
						DateTime? payPeriodEnd = null;
						decimal amount = 0;
						decimal remainder = 0;
						int turns = 0;
						int leftover = 0;
						object startDate = Cell(aRow, aStartCol);
						if (startDate != null) {
							DateTime parsed;
							// Start years after 2100 are clamped to 1 January 2030, and an
							// unreadable start keeps today. The time part is always dropped.
							if (TryDate(startDate, out parsed)) start = parsed.Year > 2100 ? new DateTime(2030, 1, 1) : parsed;
							start = start.Date;
						}
						// the end date of the row, else the subscription's own
						object endDate = Cell(aRow, aEndCol);
						if (endDate != null) {
							// Example: a start of 1 May next year with an unreadable end keeps
							// today as the end, and because today is before the start the end
							// becomes the start.
							DateTime? parsed = DateOrFirst8(endDate);
							end = parsed ?? end;
							if (end != null && end.Value.Year > 2100) end = new DateTime(2030, 1, 1);
							if (end == null || end.Value < start) end = start.Date;
						} else {
							// Without an end cell, the subscription type computes the end from the
							// start date.
							end = subscription.CalculateEndDate(start, aOwnerId);
						}
						// pay period extension
						bool hasPayPeriod = subscription.HasPayPeriod;
						object finalDate = Cell(aRow, aEndFinalCol);
						// The final end date is read only for types with a pay period; for other
						// types it stays null even when the cell is filled.
						if (hasPayPeriod && finalDate != null) {
							DateTime? parsed = DateOrFirst8(finalDate);
							if (parsed != null && parsed.Value.Year > 2100) parsed = new DateTime(2030, 1, 1);
							payPeriodEnd = parsed;
						}
						double number;
						if (IsNumber(Cell(aRow, aAmountCol), out number)) amount = Convert.ToDecimal(number);
						if (IsNumber(Cell(aRow, aRemainderCol), out number)) remainder = Convert.ToDecimal(number);
						// Math.Round on a decimal rounds halves to even, so 2.5 turns gives 2 and
						// 3.5 gives 4.
						if (IsNumber(Cell(aRow, aTurnsCol), out number)) turns = (int)Math.Round(Convert.ToDecimal(number));
						if (IsNumber(Cell(aRow, aTurnsLeftCol), out number)) leftover = (int)Math.Round(Convert.ToDecimal(number));
						// without turns, the turns left count as the turns
						if (turns == 0 && leftover > 0) turns = leftover;
						// an implausible amount is not imported
						if (!IsPlausibleSubscriptionAmount(amount, subscription.get_Amount(false)) || !IsPlausibleSubscriptionAmount(remainder, subscription.get_Amount(false))) {
							mLog(Translate("lblSubscription") + " " + subText + ": " + ImplausibleAmountMessage(Math.Max(amount, remainder)), MemberImportLogKind.Error);
							break;
						}
						// Turn counts are stored only for visit-limited types; other types store
						// null for both.
						bool isCount = subscription.SubscriptionType == SubType.VisitsLimited;
						aPays.InsertPay(aId, subscription.Id, amount, 0m, start, end,
							string.Empty, Now, string.Empty,
							subscription.PayMethodId ?? 0, Now,
							isCount ? (int?)turns : null,
							isCount ? (int?)leftover : null, aCreatedBy, remainder,
							hasPayPeriod, (int)subscription.SubscriptionType, payPeriodEnd, aOwnerId,
							(decimal?)null, null, null, (int?)null, (int?)null, (int?)null, (int?)null);
						mLog(subText + ": " + start.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), MemberImportLogKind.Subscription);
						// The retention status is recomputed after the payment row exists.
						member.SetRetentionStatus();
						// Only the first type with a matching description receives a payment.
						break;
					}
				}
				if (!foundSub) {
					mLog(Translate("lblSubscription") + " " + subText + " NOT FOUND", MemberImportLogKind.Error);
				}
			}
		}

		/// <summary>
		/// Upper guard of amounts read from the spreadsheet: at most 10000,
		/// or ten times the subscription price when that is more
		/// </summary>
		public static bool IsPlausibleSubscriptionAmount(decimal aAmount, decimal aSubscriptionPrice)
		{
			// The bound is the larger of 10000 and ten times the price's absolute value: a price
			// of 2500 allows 25000, and a price of -30 still allows 10000.
			return aAmount <= Math.Max(10000m, Math.Abs(aSubscriptionPrice) * 10m);
		}

		public string ImplausibleAmountMessage(decimal aAmount)
		{
			// The {0} placeholder of the translated text is filled with the amount in invariant N2
			// form, e.g. 12000 gives "12,000.00".
			return Translate("msgImportAmountImplausible").Replace("{0}", aAmount.ToString("N2", CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Compare descriptions ignoring spaces and case
		/// </summary>
		private static bool SameDescription(Subscription aSubscription, string aSubDescription)
		{
			// The stored description loses its spaces here, but the argument is only trimmed, so
			// callers must pass text that is already free of spaces.
			return (aSubscription.Description ?? string.Empty).Replace(" ", "").Trim().ToUpper() == aSubDescription.Trim().ToUpper();
		}

		/// <summary>
		/// Create a new generic subscription type from a description
		/// </summary>
		private void CreateSubscriptionType(string aOriginal, string aSubDescription)
		{
			// These defaults are passed positionally to SubscriptionFactory.Add; the number checks
			// below adjust some of them.
			int price = 21;
			int? entries = null;
			int subscriptionType = 1;
			int periodKind = 1;
			// The first match wins, and "50" is tested before "5", so "50beurten" gets 50 entries.
			if (aSubDescription.Contains("10")) entries = 10;
			else if (aSubDescription.Contains("12")) entries = 12;
			else if (aSubDescription.Contains("20")) entries = 20;
			else if (aSubDescription.Contains("50")) entries = 50;
			else if (aSubDescription.Contains("5")) entries = 5;
			int periodKind2 = 3;
			string sub = aSubDescription.ToUpper();
			// These word checks use the upper-cased text, so any letter case matches.
			if (sub.Contains("BEURT") || sub.Contains("SEANCE") || sub.Contains("SÉANCE") || sub.Contains("5B") || sub.Contains("10B") || sub.Contains("20B")) subscriptionType = 2;
			if (sub.Contains("3MOIS") || sub.Contains("3MAAND")) periodKind = 3;
			else if (sub.Contains("6MOIS") || sub.Contains("6MAAND")) periodKind = 6;
			else if (sub.Contains("12MOIS") || sub.Contains("12MAAND")) periodKind = 12;
			if (sub.Contains("JAAR")) periodKind2 = 4;
			int? dayOfWeek = null;
			// This test uses the text as given, not the upper-cased copy, so only an upper-case
			// DOM matches.
			if (aSubDescription.Contains("DOM")) dayOfWeek = 1;
			ConnectedUser.SubscriptionFactory.Add(aOriginal, periodKind, periodKind2.ToString(), true, 0m, false,
				entries, subscriptionType, price, (int?)null, null, (int?)null, (int?)null, (int?)null, string.Empty,
				0, true, 1, dayOfWeek, 1, true, 0, 1, (int?)null, (DateTime?)null, (DateTime?)null,
				0, false, true, 0, string.Empty, string.Empty, (decimal?)null, 0m, 0m,
				1, true, (int?)null, 3, "contract", false, (int?)null, string.Empty,
				0, true, false, string.Empty, false, 0, 0, 0, 0, false, false, string.Empty, 0, null, (int?)null, (int?)null);
		}

		/// <summary>
		/// Import leads from a spreadsheet, one row per lead
		/// </summary>
		public int ImportLeads(int aMax, string aEmployee, int aOwnerId)
		{
			// Same column lookup as ImportMembers but with lead targets; rows are never looked up
			// or inserted as members.
			int colId = Column("ID");
			int colName = Column("NAME");
			int colFirstname = Column("FIRSTNAME");
			int colBirth = Column("DATEOFBIRTH");
			int colStreet = Column("STREET");
			int colCity = Column("PLACE");
			int colZip = Column("ZIP");
			int colMale = Column("MALE");
			int colEmail = Column("EMAIL");
			int colMobile = Column("MOBILE");
			int colPhone = Column("TELEPHONE");
			int colNote = Column("NOTE");
			int colStatus = Column("LEADSTATUS");
			int colResult = Column("LEADRESULT");

			int last = LastRow(aMax);
			for (int row = 1; row <= last; row++) {
				int existingId = 0;
				try {
					double number;
					// A numeric id here does not choose the lead's id; it only links the lead to
					// that member afterwards.
					if (colId >= 0 && IsNumber(Cell(row, colId), out number)) {
						existingId = Convert.ToInt32(number);
					}
					string name = Capitalize(Text(row, colName));
					string firstname = Capitalize(Text(row, colFirstname));
					DateTime birth = NoBirthDate;
					DateTime parsed;
					if (TryDate(Cell(row, colBirth), out parsed) && parsed.Year >= 1900 && parsed.Year <= 2100) birth = parsed;
					string street = Text(row, colStreet);
					string city = Text(row, colCity);
					string zip = Text(row, colZip);
					bool isMale = true;
					object male = Cell(row, colMale);
					if (male != null) {
						// The whole text is upper-cased first. Values of 1 or starting with M or H
						// give male; all other values, including blank text, give female.
						string m = ToText(male).ToUpper();
						isMale = IsOne(male) || m.StartsWith("M") || m.StartsWith("H");
						if (isMale) {
							if (m.Contains("VROUW") || m.Contains("FEMME")) {
								isMale = false;
							}
						}
					}
					string email = Text(row, colEmail);
					string mobile = NormalizeMobile(Text(row, colMobile));
					// Unknown or empty statuses stay -1 and are not set on the lead; several
					// spellings map to the same status.
					string statusText = Text(row, colStatus).ToUpper();
					int status = -1;
					if (statusText == "ONDERBROKEN" || statusText == "INTERRUPTED") status = 0;
					else if (statusText == "GEPLAND" || statusText == "PLANNED" || statusText == "INGEPLAND") status = 1;
					else if (statusText == "AFGEWERKT" || statusText == "CREATED") status = 2;
					string resultText = Text(row, colResult).ToUpper();
					int result = -1;
					if (resultText.Length > 0) {
						// The first result alternative needs only a substring, while the others
						// need the whole text to match.
						if (resultText.Contains("GEEN LID") || resultText == "NO INSCRIPTION") result = 9;
						else if (resultText == "INSCHRIJVING ACTIEF" || resultText == "ACTIVE INSCRIPTION") result = 6;
						else if (resultText == "INSCHRIJVING PASSIEF" || resultText == "PASSIVE INSCRIPTION") result = 7;
					}
					string note = Text(row, colNote);
					string phone = Text(row, colPhone);
					// A null employee becomes an empty creator name. The lead is created first,
					// and status, result and member link are then saved by one Update call each.
					Sales.Sale lead = ConnectedUser.SaleSaleFactory.Add(firstname, name, street, city, zip, birth, phone, mobile,
						email, isMale ? GenderType.Male : GenderType.Female, aOwnerId, aEmployee ?? string.Empty, note, string.Empty, null, false, string.Empty, string.Empty, null, string.Empty, string.Empty);
					if (status >= 0) { lead.Status = (SaleStatusType)status; lead.Update(string.Empty); }
					if (result >= 0) { lead.SaleResult = (SaleResultType)result; lead.Update(string.Empty); }
					if (existingId > 0) { lead.MemberId = existingId; lead.Update(string.Empty); }
					mLog(string.Format("Insert Lead: {0} {1}", lead.Id, lead.FullName), MemberImportLogKind.Info);
				} catch (Exception ex) {
					// A failed lead is logged and the loop continues with the next row.
					mLog("Error ID " + existingId + ": " + ex.Message, MemberImportLogKind.Error);
				}
			}
			return last;
		}
		/// <summary>
		/// Import member pictures: a picture called "97.png" belongs to the
		/// member with member id 97, provided he exists
		/// </summary>
		public int ImportPictures(string aFolder, Func<string, System.Drawing.Image> aLoadImage)
		{
			int imports = 0;
			// GetFiles lists only the folder's own files, not those in its subfolders.
			System.IO.DirectoryInfo folder = new System.IO.DirectoryInfo(aFolder);
			foreach (System.IO.FileInfo file in folder.GetFiles()) {
				try {
					string id = ClubUtilities.GetNumericPart(file.Name);
					int memberId;
					// The numeric part is parsed with the current culture just to test it; the id
					// itself comes from CInt.
					if (!double.TryParse(id, out var value)) {
						mLog("Error not numeric memberId: " + file.Name, MemberImportLogKind.Error);
						continue;
					} else {
						memberId = ClubUtilities.CInt(id);
					}
					// Files whose id has no member are logged and skipped, and they are not
					// counted.
					if (!ConnectedUser.MemberFactory.ExistsId(memberId)) {
						mLog("Error not found memberId: " + id, MemberImportLogKind.Error);
						continue;
					}
					using (Member member = new Member(ConnectedUser, memberId, false, 0)) {
						using (System.Drawing.Image image = aLoadImage(file.FullName)) {
							member.Image = image;
						}
						member.UpdateImage();
						imports++;
						mLog("Member " + member.FullName + ": picture updated", MemberImportLogKind.Info);
					}
				} catch (Exception ex) {
					mLog(ex.Message, MemberImportLogKind.Error);
				}
			}
			// Counts only pictures that were stored.
			return imports;
		}

		/// <summary>
		/// The source column of a target, -1 when the spreadsheet has none
		/// </summary>
		private int Column(string aTarget)
		{
			// Ordinal, case-sensitive comparison; when two spreadsheet columns share a target, the
			// leftmost one wins.
			for (int i = 0; i < mMapping.Count; i++) {
				if (string.Equals(mMapping[i], aTarget, StringComparison.Ordinal)) return i;
			}
			return -1;
		}

		private object Cell(int aRow, int aColumn)
		{
			// A missing column (-1), a row outside the list or a short row reads as null, just
			// like an empty DBNull cell.
			if (aColumn < 0 || aRow < 0 || aRow >= mRows.Count) return null;
			object[] row = mRows[aRow];
			if (row == null || aColumn >= row.Length) return null;
			object value = row[aColumn];
			return value is DBNull ? null : value;
		}

		private string ToText(object aValue)
		{
			// Numbers are formatted with the import culture, so 1.5 becomes "1.5".
			return Convert.ToString(aValue, mCulture) ?? string.Empty;
		}

		private string Text(int aRow, int aColumn)
		{
			return ToText(Cell(aRow, aColumn)).Trim();
		}

		private static string Capitalize(string aText)
		{
			// Only the first character is upper-cased; one-character texts are left as they are.
			return aText.Length > 1 ? aText.Substring(0, 1).ToUpper() + aText.Substring(1) : aText;
		}

		private static string NormalizeMobile(string aMobile)
		{
			string mobile = aMobile.Replace(" ", "").Replace("/", "").Replace(".", "").Replace("\\", "").Replace(",", "");
			if (mobile.StartsWith("4")) {
				mobile = "0" + mobile;
			} else if (mobile.StartsWith("32")) {
				mobile = "+" + mobile;
			}
			return mobile;
		}

		private static bool IsOne(object aValue)
		{
			switch (aValue) {
				// Only these types can count as 1, and any other type is false.
				case string s: return s == "1";
				case bool b: return b;
				case double d: return d == 1;
				case int i: return i == 1;
				case decimal dec: return dec == 1m;
			}
			return false;
		}

		private bool IsNumber(object aValue, out double aNumber)
		{
			aNumber = 0;
			switch (aValue) {
				case double d: aNumber = d; return true;
				case int i: aNumber = i; return true;
				case long l: aNumber = l; return true;
				case decimal dec: aNumber = (double)dec; return true;
				case float f: aNumber = f; return true;
				// A string is tried with the invariant culture first and then with nl-BE. "12.5"
				// gives 12.5 by the first attempt; "12,5" fails the first because Float allows no
				// thousands separator and gives 12.5 by the second.
				case string s:
					s = s.Trim();
					if (s.Length == 0) return false;
					return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out aNumber)
						|| double.TryParse(s, NumberStyles.Float, CultureInfo.GetCultureInfo("nl-BE"), out aNumber);
			}
			return false;
		}

		private bool TryDate(object aValue, out DateTime aDate)
		{
			aDate = default;
			switch (aValue) {
				// DateTime cells are used as they are; any other non-string type, such as a
				// numeric date, is not read.
				case DateTime dt:
					aDate = dt;
					return true;
				case string s:
					// NoCurrentDateDefault gives a time-only string the date 1 January of year 1,
					// which the callers' year checks reject.
					if (s.Trim().Length > 0) return DateTime.TryParse(s, mCulture, DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.NoCurrentDateDefault, out aDate);
					break;
			}
			return false;
		}

		/// <summary>
		/// If the whole value is not a date, its first eight characters are tried, for texts that
		/// carry extra characters after a short date. Null is returned when neither attempt parses.
		/// </summary>
		private DateTime? DateOrFirst8(object aValue)
		{
			DateTime parsed;
			if (TryDate(aValue, out parsed)) return parsed;
			string raw = ToText(aValue);
			if (raw.Length >= 8 && TryDate(raw.Substring(0, 8), out parsed)) return parsed;
			return null;
		}
	}
}
