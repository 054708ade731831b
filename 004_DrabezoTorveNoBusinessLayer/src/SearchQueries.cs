/*
 * Turns the search panel's key/value/operator filters into SQL WHERE text for each search window
 * and passes that text to the matching DL search object, returning the filled data table. Each
 * public search builds a dictionary from filter key to a Condition delegate; the generic Where
 * method walks the filters, looks up each key and joins the non-empty conditions with AND. Some
 * searches build a second WHERE text for a related table (credits, waiting list), or derive flags
 * from several filters before building the map, so several conditions read state captured from the
 * whole filter list. History is separate: it fills several history tables through table adapters
 * and merges the rows into one list sorted by time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using DLEmployee = Drabezo.TorveNo.DataLayer.DLEmployee;
using DLPlanner = Drabezo.TorveNo.DataLayer.DLPlanner;
using DLPos = Drabezo.TorveNo.DataLayer.DLPos;
using DLMember = Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Builds the WHERE clause for the search windows from the <see cref="FilterKeyValueOperator"/>
	/// filters of the search panel and hands it to the matching DL search object. Conditions are
	/// written as SQL text; values only enter it as parsed numbers, formatted dates or quoted literals.
	/// </summary>
	public static class SearchQueries
	{
		#region Generic

		/// <summary>
		/// Turns one filter into a SQL condition. Returning null or an empty string means the
		/// filter adds nothing.
		/// </summary>
		private delegate string Condition(FilterKeyValueOperator f);

		/// <summary>
		/// Appends each non-empty condition as " AND (...)", so the result is empty or starts with
		/// " AND". Callers must put it after a WHERE that already has a predicate, such as "WHERE 1
		/// = 1". A null filter list gives an empty string. A key missing from the map throws
		/// ArgumentException, and a null key is looked up as the empty string. Callers that run a
		/// subset against a smaller map pre-filter with ContainsKey for that reason.
		/// </summary>
		private static string Where(IEnumerable<FilterKeyValueOperator> aFilters, IDictionary<string, Condition> aMap)
		{
			StringBuilder lWhere = new StringBuilder();
			foreach (FilterKeyValueOperator lFilter in aFilters ?? Enumerable.Empty<FilterKeyValueOperator>())
			{
				Condition lCondition;
				if (!aMap.TryGetValue(lFilter.Key ?? string.Empty, out lCondition))
					throw new ArgumentException("Unknown search filter " + lFilter.Key);
				string lSql = lCondition(lFilter);
				if (!string.IsNullOrEmpty(lSql))
					lWhere.Append(" AND (").Append(lSql).Append(')');
			}
			return lWhere.ToString();
		}

		/// <summary>
		/// Every operator not listed here, including Equals, Like and In, falls back to "=".
		/// </summary>
		private static string Compare(FilterOperatorType aOp)
		{
			switch (aOp)
			{
				case FilterOperatorType.LessThan:
					return "<";
				case FilterOperatorType.LessThanEqual:
					return "<=";
				case FilterOperatorType.GreaterThan:
					return ">";
				case FilterOperatorType.GreaterThanEqual:
					return ">=";
				case FilterOperatorType.NotEquals:
					return "<>";
				default:
					return "=";
			}
		}

		/// <summary>
		/// Prefers the typed decimal, then the typed integer, then the text. Text is parsed first
		/// in invariant culture without thousands separators, so "1.5" gives 1.5. If that fails, it
		/// is parsed in the current culture, so "1,5" gives 1.5 under a comma-decimal culture.
		/// Unparsable or empty text gives null, which makes the callers skip the filter.
		/// </summary>
		private static decimal? Dec(FilterKeyValueOperator f)
		{
			if (f.ValueDecimal.HasValue)
				return f.ValueDecimal;
			if (f.ValueInteger.HasValue)
				return f.ValueInteger.Value;
			string lText = (f.Value ?? string.Empty).Trim();
			decimal lValue;
			if (decimal.TryParse(lText, NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out lValue))
				return lValue;
			if (decimal.TryParse(lText, NumberStyles.Number, CultureInfo.CurrentCulture, out lValue))
				return lValue;
			return null;
		}

		/// <summary>
		/// A typed integer wins. Otherwise the text has outer parentheses and spaces trimmed, is
		/// split on commas, and parts that do not parse are dropped, so "(3, 5, x)" gives [3, 5].
		/// The result may be empty but is never null.
		/// </summary>
		private static List<long> Ids(FilterKeyValueOperator f)
		{
			if (f.ValueInteger.HasValue)
				return new List<long> { f.ValueInteger.Value };
			return (f.Value ?? string.Empty).Trim('(', ')', ' ').Split(',')
				.Select(s =>
				{
					long lId;
					return long.TryParse(s.Trim(), out lId) ? lId : (long?)null;
				})
				.Where(n => n.HasValue)
				.Select(n => n.Value)
				.ToList();
		}

		/// <summary>
		/// Doubles single quotes so the value stays inside the N'...' Unicode literal. Null becomes
		/// N''.
		/// </summary>
		private static string Lit(string s)
		{
			return "N'" + (s ?? string.Empty).Replace("'", "''") + "'";
		}

		/// <summary>
		/// Wraps the trimmed value in % for a contains-match and doubles quotes. "[" becomes "[[]"
		/// so a bracket matches literally, while % and _ typed by the user still act as wildcards.
		/// </summary>
		private static string LikeLit(string s)
		{
			return "N'%" + (s ?? string.Empty).Trim().Replace("'", "''").Replace("[", "[[]") + "%'";
		}

		/// <summary>
		/// Uses the yyyyMMdd HH:mm:ss form, which SQL Server reads the same way under any language
		/// or DATEFORMAT setting.
		/// </summary>
		private static string DateLit(DateTime d)
		{
			return "'" + d.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
		}

		/* Raw columns: number, text, id list. */

		private static Condition Num(string aCol)
		{
			// The number is written with the invariant culture so the decimal separator is always
			// a dot, e.g. GreaterThan 12.5 on amount gives "amount > 12.5".
			return f =>
			{
				decimal? lValue = Dec(f);
				if (!lValue.HasValue)
					return null;
				return aCol + " " + Compare(f.Operator) + " " + lValue.Value.ToString(CultureInfo.InvariantCulture);
			};
		}

		private static Condition Text(string aCol)
		{
			// Blank text skips the filter. NotEquals and NotLike wrap the column in ISNULL so rows
			// with a NULL column count as not matching; plain <> or NOT LIKE against NULL would
			// drop them. Like and any other operator fall to the default contains-match.
			return f =>
			{
				if (string.IsNullOrWhiteSpace(f.Value))
					return null;
				switch (f.Operator)
				{
					case FilterOperatorType.Equals:
						return aCol + " = " + Lit(f.Value.Trim());
					case FilterOperatorType.NotEquals:
						return "ISNULL(" + aCol + ", '') <> " + Lit(f.Value.Trim());
					case FilterOperatorType.NotLike:
						return "ISNULL(" + aCol + ", '') NOT LIKE " + LikeLit(f.Value);
					default:
						return aCol + " LIKE " + LikeLit(f.Value);
				}
			};
		}

		private static Condition In(string aCol)
		{
			// Only NotIn negates; any other operator gives IN. An id list that parses to nothing
			// skips the filter.
			return f =>
			{
				List<long> lIds = Ids(f);
				if (lIds.Count == 0)
					return null;
				return aCol + (f.Operator == FilterOperatorType.NotIn ? " NOT IN (" : " IN (") + string.Join(",", lIds) + ")";
			};
		}

		/* Period: _FROM/_TO date bounds on a column; the TO day is included entirely. */

		private static Condition From(string aCol)
		{
			// The time of day is discarded, so the lower bound is midnight of the chosen day.
			return f =>
			{
				if (!f.ValueDate.HasValue)
					return null;
				return aCol + " >= " + DateLit(f.ValueDate.Value.Date);
			};
		}

		/// <summary>
		/// Compares against midnight of the following day with a strict &lt;, so a TO of the 5th at
		/// 14:00 becomes "col &lt; midnight of the 6th" and keeps every row of the 5th.
		/// </summary>
		private static Condition To(string aCol)
		{
			return f =>
			{
				if (!f.ValueDate.HasValue)
					return null;
				return aCol + " < " + DateLit(f.ValueDate.Value.Date.AddDays(1));
			};
		}

		/* Flag singles; any non-zero value means 1. */

		private static Condition Flag(string aCol)
		{
			return f =>
			{
				decimal? lValue = Dec(f);
				if (!lValue.HasValue)
					return null;
				// A value of 0 selects = 0, and any other number, negative included, selects = 1.
				return aCol + (lValue.Value != 0m ? " = 1" : " = 0");
			};
		}

		/// <summary>
		/// Ignores the filter's value: the mere presence of the key adds the condition.
		/// </summary>
		private static Condition Fixed(string aSql)
		{
			return f => aSql;
		}

		/// <summary>
		/// Registers two keys built from the prefix, e.g. "START" gives STARTFROM and STARTTO, both
		/// bound to the same column.
		/// </summary>
		private static void Period(IDictionary<string, Condition> aMap, string aKey, string aCol)
		{
			aMap[aKey + "FROM"] = From(aCol);
			aMap[aKey + "TO"] = To(aCol);
		}

		#endregion Generic

		#region Schedule

		public static DLEmployee.STEMPDataTable Employees(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			// NAME matches either "first last" or "last first" so the user may type the name in
			// either order. firstname is wrapped in ISNULL because concatenating a NULL would make
			// the whole expression NULL.
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["NAME"] = f =>
				{
					if (string.IsNullOrWhiteSpace(f.Value))
						return null;
					return "(ISNULL(firstname, '') + ' ' + name LIKE " + LikeLit(f.Value) + " OR name + ' ' + ISNULL(firstname, '') LIKE " + LikeLit(f.Value) + ")";
				},
				["EMPID"] = Num("emp_id"),
				["ACCESSID"] = In("access_id"),
				["GROUPID"] = In("group_id"),
				["ACTIVE"] = Fixed("active = 1")
			};
			// The fixed 1 = 1 lets Where's leading " AND" attach. The club restriction is added
			// after the filters.
			string lWhere = "WHERE 1 = 1" + Where(aFilters, lMap);
			// A club id of 0 or less applies no club restriction. Otherwise rows with
			// home_owner_id 0 are kept for every club.
			if (aClubId > 0)
				lWhere = lWhere + " AND (home_owner_id = 0 OR home_owner_id = " + aClubId.ToString() + ")";
			DLEmployee.STEMPDataTable lTable = new DLEmployee.STEMPDataTable();
			new DLEmployeeSearch(aUser.ConnectionString).FillByParms(lWhere + " ORDER BY emp_id", lTable);
			return lTable;
		}

		public static DLEmployee.STSCHEDULEDataTable Schedule(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["EMPID"] = In("Employee.STSchedule.emp_id"),
				["GROUPID"] = In("group_id"),
				["NOTE"] = Text("cal_note")
			};
			Period(lMap, "START", "start_date");
			// Unlike the other searches, no WHERE prefix is written here. The text handed to the
			// schedule search starts with " AND" or is empty.
			string lWhere = Where(aFilters, lMap);
			if (aClubId > 0)
				lWhere = lWhere + " AND (owner_id = 0 OR owner_id = " + aClubId.ToString() + ")";
			DLEmployee.STSCHEDULEDataTable lTable = new DLEmployee.STSCHEDULEDataTable();
			// The connection is disposed when the method returns. The filled DataTable is
			// disconnected and stays usable.
			using (SqlConnection lConnection = aUser.GetConnection())
			{
				new DLEmployeeScheduleSearch(lConnection).FillByParms(lWhere + " ORDER BY start_date", lTable);
				return lTable;
			}
		}

		#region Coupons

		/// <summary>
		/// Bills and CountBills both take their filter from BillsWhere, so a count always matches
		/// the rows the same filters would fill.
		/// </summary>
		public static DLPos.STBILLDataTable Bills(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters, bool aWithPayIds = false)
		{
			DLPos.STBILLDataTable lTable = new DLPos.STBILLDataTable();
			using (DLBillSearch lSearch = new DLBillSearch(aUser.ConnectionString) { WithPayIds = aWithPayIds })
			{
				lSearch.FillByParms(BillsWhere(aClubId, aFilters), lTable);
				return lTable;
			}
		}

		public static int CountBills(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			using (DLBillSearch lSearch = new DLBillSearch(aUser.ConnectionString))
			{
				return lSearch.CountByParms(BillsWhere(aClubId, aFilters));
			}
		}

		/// <summary>
		/// With a club id above 0 the club equality itself is the first predicate; otherwise 1 = 1
		/// stands in so Where's " AND" can attach.
		/// </summary>
		private static string BillsWhere(int aClubId, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["POSPOINTID"] = In("pos_point_id"),
				["MEMBERID"] = Num("member_id"),
				["BILLID"] = Num("bill_id"),
				["REVENUE"] = Flag("revenue")
			};
			Period(lMap, "BOOKDATE", "book_date");
			return (aClubId > 0 ? "WHERE owner_id = " + aClubId.ToString() : "WHERE 1 = 1") + Where(aFilters, lMap);
		}

		public static DLPos.STBILLITEMSDataTable BillItems(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			// The filters are materialised because they are enumerated several times below.
			List<FilterKeyValueOperator> lFilters = (aFilters ?? Enumerable.Empty<FilterKeyValueOperator>()).ToList();
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["MEMBERID"] = Num("b.member_id"),
				["BILLID"] = Num("a.bill_id"),
				["PAYID"] = In("a.pay_id"),
				["INVOICE"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// A non-zero value keeps items that have an invoice, and zero keeps those
					// without one.
					return lValue.Value != 0m ? "a.invoice_id IS NOT NULL" : "a.invoice_id IS NULL";
				},
				["CREDIT"] = f => null
			};
			Period(lMap, "BOOKDATE", "a.book_date");
			// lClub starts with " AND", so both WHERE texts here are either empty or a chain of
			// AND conditions.
			string lClub = aClubId > 0 ? " AND a.owner_id = " + aClubId.ToString() : string.Empty;
			string lWhere = lClub + Where(lFilters, lMap);
			string lCreditWhere = null;
			bool lCredit = lFilters.Any(f => f.Key == "CREDIT");
			bool lBill = lFilters.Any(f => f.Key == "BILLID");
			bool lInvoiced = lFilters.Any(f => f.Key == "INVOICE" && (Dec(f) ?? 0m) != 0m);
			// The credit query is built only when CREDIT is set, no BILLID filter is present and
			// INVOICE is not asking for invoiced items. Otherwise lCreditWhere stays null.
			if (lCredit && !lBill && !lInvoiced)
			{
				Dictionary<string, Condition> lCredits = new Dictionary<string, Condition>
				{
					["MEMBERID"] = Num("a.member_id"),
					["PAYID"] = In("a.pay_id")
				};
				// For credits, BOOKDATEFROM/TO bound created_on instead of book_date, and
				// member_id is read from the credit row itself.
				Period(lCredits, "BOOKDATE", "a.created_on");
				// Only filters whose key the credit map knows are passed on, so keys such as
				// BILLID or INVOICE cannot throw in Where.
				lCreditWhere = lClub + Where(lFilters.Where(f => lCredits.ContainsKey(f.Key)), lCredits);
			}
			DLPos.STBILLITEMSDataTable lTable = new DLPos.STBILLITEMSDataTable();
			using (DLBillItemSearch lSearch = new DLBillItemSearch(aUser.ConnectionString))
			{
				lSearch.FillByParms(lWhere, lCreditWhere, lTable);
				return lTable;
			}
		}

		public static DLPos.STCOUPONDataTable Coupons(ConnectedUser aUser, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["NOTE"] = Text("note"),
				["KEY"] = Text("check_key"),
				["COUPONID"] = Num("coupon_id"),
				["AMOUNT"] = Num("amount"),
				["REMAINDER"] = Num("remainder"),
				["EXPIRED"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// A non-zero value keeps coupons whose expiry date is before today's date from
					// dbo.datenow(); zero keeps those expiring today or later.
					return lValue.Value != 0m ? "expiry_date < CONVERT(date, dbo.datenow())" : "expiry_date >= CONVERT(date, dbo.datenow())";
				}
			};
			Period(lMap, "CREATED", "created_on");
			DLPos.STCOUPONDataTable lTable = new DLPos.STCOUPONDataTable();
			using (DLCouponSearch lSearch = new DLCouponSearch(aUser.ConnectionString))
			{
				lSearch.FillByParms("WHERE 1 = 1" + Where(aFilters, lMap), lTable);
				return lTable;
			}
		}

		#endregion Coupons

		#region Calendar

		/* Weekday with Monday = 1, whatever @@DATEFIRST is. */
		private static string Weekday(string aCol)
		{
			// Normalises DATEPART(dw) so Monday is 1 and Sunday 7. With @@DATEFIRST 7, Monday has
			// dw 2: (2 + 7 - 2) % 7 + 1 = 1, and Sunday has dw 1: (1 + 5) % 7 + 1 = 7. With
			// @@DATEFIRST 1, Monday has dw 1: (1 + 1 - 2) % 7 + 1 = 1.
			return "((DATEPART(dw, " + aCol + ") + @@DATEFIRST - 2) % 7 + 1)";
		}

		/* Times: CAST(col AS time) keeps the date out. */
		private static void Times(IDictionary<string, Condition> aMap, string aCol)
		{
			// Only hours and minutes are written, so seconds in the filter value are ignored.
			string TimeLit(DateTime aTime)
			{
				return "'" + aTime.ToString("HH:mm", CultureInfo.InvariantCulture) + "'";
			}

			// TIMEBEFORE and TIMETO build the same strict upper bound. TIMEFROM is the inclusive
			// lower bound.
			aMap["TIMEBEFORE"] = f =>
			{
				if (!f.ValueDate.HasValue)
					return null;
				return "CAST(" + aCol + " AS time) < " + TimeLit(f.ValueDate.Value);
			};
			aMap["TIMEFROM"] = f =>
			{
				if (!f.ValueDate.HasValue)
					return null;
				return "CAST(" + aCol + " AS time) >= " + TimeLit(f.ValueDate.Value);
			};
			aMap["TIMETO"] = f =>
			{
				if (!f.ValueDate.HasValue)
					return null;
				return "CAST(" + aCol + " AS time) < " + TimeLit(f.ValueDate.Value);
			};
		}

		private static Condition Weekdays(string aCol)
		{
			return f =>
			{
				// Numbers outside 1 to 7 are dropped. If none remain, the filter is skipped rather
				// than matching nothing.
				List<long> lDays = Ids(f).Where(d => d >= 1L && d <= 7L).ToList();
				if (lDays.Count == 0)
					return null;
				return Weekday(aCol) + " IN (" + string.Join(",", lDays) + ")";
			};
		}

		public static DLPlanner.STCALENDARDataTable CalendarItems(ConnectedUser aUser, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["DESCRIPTION"] = Text("Planner.STCALENDAR.cal_description"),
				["NOTE"] = Text("Planner.STCALENDAR.cal_note"),
				["CALGROUPID"] = In("Planner.STCALENDAR.cal_group_id"),
				["ROOMID"] = In("Planner.STCALENDAR.room_id"),
				["EMPID"] = In("Planner.STCALENDAR.cal_emp_id"),
				["WEEKDAY"] = Weekdays("Planner.STCALENDAR.start_date"),
				["HASRESERVATIONS"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// A non-zero value keeps items with at least one non-cancelled reservation;
					// zero keeps items with none.
					return (lValue.Value != 0m ? "" : "NOT ") + "EXISTS (SELECT 1 FROM Member.STMEMBERSET s WHERE s.cal_id = Planner.STCALENDAR.cal_id AND s.cancelled = 0)";
				},
				["CANCELLED"] = Flag("Planner.STCALENDAR.cancelled")
			};
			Period(lMap, "START", "Planner.STCALENDAR.start_date");
			Times(lMap, "Planner.STCALENDAR.start_date");
			DLPlanner.STCALENDARDataTable lTable = new DLPlanner.STCALENDARDataTable();
			using (DLCalendarSearch lSearch = new DLCalendarSearch(aUser.ConnectionString))
			{
				// Only items with cal_group_id above 0 are ever searched. Rows are ordered by
				// start date.
				lSearch.FillByParms("WHERE cal_group_id > 0" + Where(aFilters, lMap) + " ORDER BY start_date", lTable);
				return lTable;
			}
		}

		#endregion Calendar

		#region Reservations

		public static DLMember.STMEMBERSETDataTable Reservations(ConnectedUser aUser, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			// Builds the map shared by the reservation and waiting-list queries. aSet is the table
			// whose member_id is filtered, and the calendar columns are the same for both. TYPES
			// maps to null because it is read separately below.
			Dictionary<string, Condition> Common(string aSet)
			{
				Dictionary<string, Condition> lCommon = new Dictionary<string, Condition>
				{
					["MEMBERID"] = Num(aSet + ".member_id"),
					["CALGROUPID"] = In("Planner.STCALENDAR.cal_group_id"),
					["ROOMID"] = In("Planner.STCALENDAR.room_id"),
					["DESCRIPTION"] = Text("Planner.STCALENDAR.cal_description"),
					["EMPID"] = In("Planner.STCALENDAR.cal_emp_id"),
					["WEEKDAY"] = Weekdays("Planner.STCALENDAR.start_date")
				};
				lCommon["TYPES"] = f => null;
				Period(lCommon, "START", "Planner.STCALENDAR.start_date");
				Times(lCommon, "Planner.STCALENDAR.start_date");
				return lCommon;
			}

			List<FilterKeyValueOperator> lFilters = (aFilters ?? Enumerable.Empty<FilterKeyValueOperator>()).ToList();
			// Ids gathered from every TYPES filter. No TYPES means reservations only, 3 selects
			// reservations and 4 the waiting list.
			List<long> lTypes = lFilters.Where(f => f.Key == "TYPES").SelectMany(f => Ids(f)).ToList();
			bool lReservations = lTypes.Count == 0 || lTypes.Contains(3L);
			bool lWaiting = lTypes.Contains(4L);
			Dictionary<string, Condition> lMap = Common("Member.STMEMBERSET");
			lMap["ORDERID"] = Num("Member.STMEMBERSET.web_order_id");
			lMap["PRESENT"] = Flag("Member.STMEMBERSET.present");
			lMap["CANCELLED"] = Flag("Member.STMEMBERSET.cancelled");
			string lWhere = "WHERE Planner.STCALENDAR.cal_group_id > 0" + Where(lFilters, lMap);
			// Without a CANCELLED filter, cancelled reservations are hidden by default.
			if (!lFilters.Any(f => f.Key == "CANCELLED"))
				lWhere += " AND Member.STMEMBERSET.cancelled = 0";
			// When reservations are not requested, 1 = 2 keeps the reservation query valid but
			// makes it return no rows.
			if (!lReservations)
				lWhere += " AND 1 = 2";
			string lWaitWhere = null;
			// The waiting list is searched only when requested and no filter is present that only
			// reservations carry: ORDERID, PRESENT, or CANCELLED with a non-zero value.
			if (lWaiting && !lFilters.Any(f => f.Key == "ORDERID" || f.Key == "PRESENT" || (f.Key == "CANCELLED" && (Dec(f) ?? 0m) != 0m)))
			{
				Dictionary<string, Condition> lWaitMap = Common("Member.STMEMBERSETWAIT");
				// Only keys the waiting map holds are passed on, so the reservation-only keys are
				// dropped instead of throwing.
				lWaitWhere = "WHERE Planner.STCALENDAR.cal_group_id > 0" + Where(lFilters.Where(f => lWaitMap.ContainsKey(f.Key)), lWaitMap);
			}
			DLMember.STMEMBERSETDataTable lTable = new DLMember.STMEMBERSETDataTable();
			using (DLMemberSetSearch lSearch = new DLMemberSetSearch(aUser.ConnectionString))
			{
				lSearch.FillByParms(lWhere, lWaitWhere, lTable);
				return lTable;
			}
		}

		#endregion Reservations

		#endregion Schedule

		#region Check-ins

		public static DLMember.STMEMBERLOGDataTable CheckIns(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters, int aLimit = 250000)
		{
			List<FilterKeyValueOperator> lFilters = (aFilters ?? Enumerable.Empty<FilterKeyValueOperator>()).ToList();
			string lClub = aClubId > 0 ? " AND a.owner_id = " + aClubId.ToString() : string.Empty;
			// The VISIT period is built on its own first so the COUNT subquery below can reuse
			// exactly the period and club conditions.
			Dictionary<string, Condition> lPeriod = new Dictionary<string, Condition>();
			Period(lPeriod, "VISIT", "a.visit_date");
			string lWherePeriod = lClub + Where(lFilters.Where(f => lPeriod.ContainsKey(f.Key)), lPeriod);
			// The main map starts as a copy of the period entries, so VISITFROM/VISITTO also
			// filter the check-in rows themselves.
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>(lPeriod)
			{
				["NOSUB"] = Fixed("a.checkin_status = 2"),
				["MEMBERID"] = Num("a.member_id"),
				["PARENTID"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// The value is truncated to a whole number, so 12.9 looks up children of
					// parent 12.
					return "a.member_id IN (SELECT p.member_id FROM Member.STMEMBER p WHERE p.parent_member_id = " + ((long)lValue.Value).ToString() + ")";
				},
				["MESSAGE"] = Text("a.checkin_message"),
				["LOCATION"] = f =>
				{
					// Location ids are turned into the description text of the user's
					// ClientDisplays with those ids, because check-ins store the point name. When
					// no id matches, "1 = 2" returns no rows instead of skipping the filter.
					HashSet<long> lIds = new HashSet<long>(Ids(f));
					List<string> lNames = aUser.ClientDisplays.OfType<ClientDisplay>()
						.Where(c => lIds.Contains(c.Id))
						.Select(c => Lit(c.Description))
						.ToList();
					if (lNames.Count == 0)
						return "1 = 2";
					return "a.checkin_point_name IN (" + string.Join(",", lNames) + ")";
				},
				["WEEKDAY"] = Weekdays("a.visit_date"),
				["COUNT"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// Keeps members whose check-in count inside the same period and club satisfies
					// the operator, e.g. GreaterThanEqual 3 keeps members with at least three
					// visits in that period.
					return "a.member_id IN (SELECT a.member_id FROM Member.STMEMBERLOG a WHERE 1 = 1" + lWherePeriod + " GROUP BY a.member_id HAVING COUNT(*) " + Compare(f.Operator) + " " + ((long)lValue.Value).ToString() + ")";
				}
			};
			Times(lMap, "a.visit_date");
			DLMember.STMEMBERLOGDataTable lTable = new DLMember.STMEMBERLOGDataTable();
			using (DLMemberCheckinSearch lSearch = new DLMemberCheckinSearch(aUser.ConnectionString))
			{
				// aLimit, 250000 unless given, is passed to the check-in search with the WHERE
				// text.
				lSearch.FillByParms(" WHERE 1 = 1" + lClub + Where(lFilters, lMap), lTable, aLimit);
				return lTable;
			}
		}

		#endregion Check-ins

		#region Subscriptions

		public static DLMember.STMEMBERPAYDataTable Subscriptions(ConnectedUser aUser, int aClubId, IEnumerable<FilterKeyValueOperator> aFilters)
		{
			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["REMAINDER"] = Num("Member.STMEMBERPAY.remainder"),
				["AMOUNT"] = Num("Member.STMEMBERPAY.amount"),
				["OPTIONS"] = Num("Member.STMEMBERPAY.options_amount"),
				["PRORATA"] = Num("Member.STMEMBERPAY.pro_rata"),
				["TOTAL"] = Num("(Member.STMEMBERPAY.amount + ISNULL(Member.STMEMBERPAY.pro_rata, 0) + ISNULL(Member.STMEMBERPAY.options_amount, 0))"),
				["SEPASTATUS"] = f =>
				{
					List<long> lIds = Ids(f);
					if (lIds.Count <= 0)
						return null;
					// NotEquals and NotIn both negate. The negated form also keeps members with no
					// mandate status, which NOT IN alone would drop.
					bool lNot = f.Operator == FilterOperatorType.NotEquals || f.Operator == FilterOperatorType.NotIn;
					return lNot
						? "(Member.STMEMBER.sepa_mandate_status NOT IN (" + string.Join(",", lIds) + ") OR Member.STMEMBER.sepa_mandate_status IS NULL)"
						: "Member.STMEMBER.sepa_mandate_status IN (" + string.Join(",", lIds) + ")";
				},
				["MEMBERID"] = Num("Member.STMEMBERPAY.member_id"),
				["SUBID"] = In("Member.STMEMBERPAY.sub_id"),
				["OPTIONID"] = f =>
				{
					List<long> lIds = Ids(f);
					if (lIds.Count <= 0)
						return null;
					return "Member.STMEMBERPAY.pay_sequence IN (SELECT pay_sequence_no FROM Member.STMEMBERPAYOPTION WHERE option_id IN (" + string.Join(",", lIds) + "))";
				},
				["SUBTYPE"] = In("Member.STMEMBERPAY.sub_type"),
				["PAYID"] = In("Member.STMEMBERPAY.pay_id"),
				["PAYSEQ"] = In("Member.STMEMBERPAY.pay_sequence"),
				["NOPOSLINE"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// A non-zero value keeps lines with no linked POS line; zero keeps lines that
					// have one.
					return (lValue.Value != 0m ? "NOT " : "") + "EXISTS (SELECT 1 FROM Member.STMEMBERPOS p WHERE p.sub_pay_sequence = Member.STMEMBERPAY.pay_sequence)";
				},
				["PAYREF"] = Text("Member.STMEMBERPAY.pay_ref"),
				["PAYNOTE"] = Text("Member.STMEMBERPAY.pay_note"),
				["POSNOTE"] = f =>
				{
					if (string.IsNullOrWhiteSpace(f.Value))
						return null;
					return "Member.STMEMBERPAY.pay_sequence IN (SELECT p.sub_pay_sequence FROM Member.STMEMBERPOS p WHERE p.note LIKE " + LikeLit(f.Value) + ")";
				},
				["PERPAYMENT"] = f =>
				{
					// A missing or unparsable value becomes 0, which matches none of the cases and
					// so adds nothing. Only the values 1 to 4 give a condition.
					decimal lValue = Dec(f).GetValueOrDefault();
					if (lValue == 1m)
						return "Member.STMEMBERPAY.auto_extend = 1";
					if (lValue == 2m)
						return "Member.STMEMBERPAY.auto_extend = 0";
					if (lValue == 3m)
						return "Member.STMEMBERPAY.sub_id IN (SELECT sub_id FROM Member.STSUB WHERE pay_period_months = 1)";
					if (lValue == 4m)
						return "Member.STMEMBERPAY.sub_id IN (SELECT sub_id FROM Member.STSUB WHERE pay_period_months = -4)";
					return null;
				},
				["VISITSLEFT"] = Num("Member.STMEMBERPAY.max_visits_left"),
				["GROUPID"] = f =>
				{
					List<long> lIds = Ids(f);
					if (lIds.Count <= 0)
						return null;
					return "Member.STMEMBERPAY.sub_id IN (SELECT sub_id FROM Member.STSUB WHERE group_id IN (" + string.Join(",", lIds) + "))";
				},
				["ACTIVE"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					return (lValue.Value != 0m ? "" : "NOT ") + "(CONVERT(date, dbo.datenow()) BETWEEN CONVERT(date, Member.STMEMBERPAY.sub_begin) AND CONVERT(date, Member.STMEMBERPAY.sub_end) OR (Member.STMEMBERPAY.sub_end IS NULL AND CONVERT(date, Member.STMEMBERPAY.sub_begin) <= CONVERT(date, dbo.datenow())))";
				},
				["CSTFILTER"] = f =>
				{
					// Only filter numbers 1 to 10 are used. Each selected custom filter function
					// must return 1, so all of them must hold.
					List<long> lFilterNumbers = Ids(f).Where(i => i >= 1L && i <= 10L).ToList();
					if (lFilterNumbers.Count == 0)
						return null;
					return string.Join(" AND ", lFilterNumbers.Select(i => "dbo.memberpay_cst_filter_" + i.ToString() + "_text(Member.STMEMBERPAY.pay_sequence) = 1"));
				},
				["OPENMONTHS"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// Counts, per member, the non-deleted lines that have begun and still have a
					// remainder above 0, and compares that count with the operator and whole
					// value.
					return "Member.STMEMBERPAY.member_id IN (SELECT o.member_id FROM Member.STMEMBERPAY o WHERE o.sub_begin < dbo.datenow() AND o.remainder > 0 AND o.DELETED IS NULL GROUP BY o.member_id HAVING COUNT(*) " + Compare(f.Operator) + " " + ((long)lValue.Value).ToString() + ")";
				}
			};
			Period(lMap, "BEGIN", "Member.STMEMBERPAY.sub_begin");
			Period(lMap, "CREATED", "Member.STMEMBERPAY.created_on");
			Period(lMap, "END", "Member.STMEMBERPAY.sub_end");
			Period(lMap, "PROLONG", "Member.STMEMBERPAY.auto_end");
			List<FilterKeyValueOperator> lFilters = (aFilters ?? Enumerable.Empty<FilterKeyValueOperator>()).ToList();
			// LINECOUNT is taken out before Where because the map has no entry for it. It is
			// applied last so it can reuse the finished WHERE text.
			FilterKeyValueOperator lLineCount = lFilters.FirstOrDefault(x => x.Key == "LINECOUNT");
			string lWhere = Where(lFilters.Where(x => x.Key != "LINECOUNT"), lMap);
			if (aClubId > 0)
				lWhere = lWhere + " AND Member.STMEMBERPAY.owner_id = " + aClubId.ToString();
			if (lLineCount != null)
			{
				decimal? lCount = Dec(lLineCount);
				// The filters built so far, club included, are repeated inside the grouping
				// subquery. That subquery counts non-deleted lines per member and compares the
				// count with the operator.
				if (lCount.HasValue)
					lWhere = lWhere + " AND Member.STMEMBERPAY.member_id IN (SELECT Member.STMEMBERPAY.member_id FROM Member.STMEMBERPAY WHERE Member.STMEMBERPAY.DELETED IS NULL" + lWhere + " GROUP BY Member.STMEMBERPAY.member_id HAVING COUNT(*) " + Compare(lLineCount.Operator) + " " + ((long)lCount.Value).ToString() + ")";
			}
			DLMember.STMEMBERPAYDataTable lTable = new DLMember.STMEMBERPAYDataTable();
			// Both the connection and the DLMemberPays object are disposed once the fill returns.
			using (SqlConnection lConnection = aUser.GetConnection())
			using (DLMemberPays lPays = new DLMemberPays(lConnection))
			{
				lPays.Fill(lWhere + " ORDER BY Member.STMEMBERPAY.member_id", lTable);
				return lTable;
			}
		}

		#endregion Subscriptions

		#region Members

		public static Dictionary<int, (string, string)> MemberPhones(ConnectedUser aUser, IEnumerable<int> aMemberIds)
		{
			Dictionary<int, (string, string)> lPhones = new Dictionary<int, (string, string)>();
			// Ids of 0 or less are dropped and duplicates removed. An empty list returns an empty
			// dictionary without querying.
			List<int> lIds = (aMemberIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
			if (lIds.Count == 0)
				return lPhones;
			using (DLMemberSearch lSearch = new DLMemberSearch(aUser.ConnectionString))
			{
				// Ids are sent in batches of 1000, so 2500 ids take three fills of 1000, 1000 and
				// 500.
				for (int lStart = 0; lStart < lIds.Count; lStart += 1000)
				{
					DLMember.STMEMBERDataTable lTable = new DLMember.STMEMBERDataTable();
					lSearch.FillByMemberIds(string.Join(",", lIds.Skip(lStart).Take(1000)), ref lTable, "TELEPHONE_NBR");
					foreach (DLMember.STMEMBERRow lRow in lTable)
						lPhones[lRow.member_id] = (lRow.Istelephone_nbrNull() ? string.Empty : lRow.telephone_nbr, lRow.Ismobile_nbrNull() ? string.Empty : lRow.mobile_nbr);
				}
				return lPhones;
			}
		}

		public static DLMember.STMEMBERDataTable Members(ConnectedUser aUser, IEnumerable<FilterKeyValueOperator> aFilters, int aLimit, string aColumns)
		{
			// Maps a child member to its parent, so subscription and suspension lookups for family
			// members are made against the parent.
			const string cRoot = "CASE WHEN parent_member_id IS NULL THEN member_id ELSE parent_member_id END";
			// A subscription is running when today's date lies between its begin and end dates, or
			// when it has begun and has no end.
			const string cRunning = "((CONVERT(date, dbo.datenow()) BETWEEN CONVERT(date, sub_begin) AND CONVERT(date, sub_end)) OR (CONVERT(date, sub_begin) <= CONVERT(date, dbo.datenow()) AND sub_end IS NULL))";
			// Adds to running that the line has visits left, or has no visit limit at all.
			const string cUsable = " AND " + cRunning + " AND (((max_visits IS NULL OR max_visits = 0) AND (max_visits_left IS NULL OR max_visits_left = 0)) OR max_visits_left > 0)";

			List<FilterKeyValueOperator> lFilters = (aFilters ?? Enumerable.Empty<FilterKeyValueOperator>()).ToList();
			HashSet<long> lTypes = new HashSet<long>(lFilters.Where(f => f.Key == "TYPES").SelectMany(f => Ids(f)));
			// TYPES containing 1 makes the SUBID and GROUPID conditions require a usable
			// subscription.
			bool lActiveSubs = lTypes.Contains(1L);
			bool lLastOnly = lFilters.Any(f => f.Key == "SUBLAST");
			List<long> lSubIds = lFilters.Where(f => f.Key == "SUBID").SelectMany(f => Ids(f)).ToList();

			FilterKeyValueOperator Find(string aKey)
			{
				return lFilters.FirstOrDefault(f => f.Key == aKey);
			}

			// Needs both the FROM and the TO filter. With either one missing nothing is added, and
			// the TO key itself always maps to null.
			string Visited(string aKey, bool aDid)
			{
				DateTime? lFrom = Find(aKey + "FROM")?.ValueDate;
				DateTime? lTo = Find(aKey + "TO")?.ValueDate;
				if (!lFrom.HasValue || !lTo.HasValue)
					return null;
				return "member_id " + (aDid ? "" : "NOT ") + "IN (SELECT DISTINCT l.member_id FROM Member.STMEMBERLOG l WHERE l.visit_date >= " + DateLit(lFrom.Value.Date) + " AND l.visit_date < " + DateLit(lTo.Value.Date.AddDays(1)) + ")";
			}

			// Either bound is enough. The bounds are applied to the value column returned by
			// dbo.f_sub_current_or_last_members for the given arguments.
			string SubPeriod(string aKey, int aBegin, int aAutoExtendSubEnd)
			{
				DateTime? lFrom = Find(aKey + "FROM")?.ValueDate;
				DateTime? lTo = Find(aKey + "TO")?.ValueDate;
				if (!lFrom.HasValue && !lTo.HasValue)
					return null;
				List<string> lBounds = new List<string>();
				if (lFrom.HasValue)
					lBounds.Add("value >= " + DateLit(lFrom.Value.Date));
				if (lTo.HasValue)
					lBounds.Add("value <= " + DateLit(lTo.Value.Date));
				return cRoot + " IN (SELECT member_id FROM dbo.f_sub_current_or_last_members(" + aBegin.ToString() + ", " + aAutoExtendSubEnd.ToString() + ") WHERE " + string.Join(" AND ", lBounds) + ")";
			}

			// Presence of SUBENDAUTO alone switches the second argument of the subscription
			// function to 1.
			int AutoEnd()
			{
				return lFilters.Any(x => x.Key == "SUBENDAUTO") ? 1 : 0;
			}

			// With the In operator the value is read as an id list; every other operator compares
			// one number through Num.
			Condition Number(string aCol)
			{
				return f =>
				{
					if (f.Operator == FilterOperatorType.In)
					{
						List<long> lIds = Ids(f);
						if (lIds.Count == 0)
							return null;
						return aCol + " IN (" + string.Join(",", lIds) + ")";
					}
					return Num(aCol)(f);
				};
			}

			// Looks members up through Member.STMEMBERLINK. aSelect is the column returned and
			// aWhereCol the column compared, so LINKS and LINKEDIN read the link in opposite
			// directions.
			Condition Linked(string aSelect, string aWhereCol)
			{
				return f =>
				{
					if (f.Operator == FilterOperatorType.In)
					{
						List<long> lIds = Ids(f);
						if (lIds.Count == 0)
							return null;
						return "member_id IN (SELECT " + aSelect + " FROM Member.STMEMBERLINK WHERE " + aWhereCol + " IN (" + string.Join(",", lIds) + "))";
					}
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					return "member_id IN (SELECT " + aSelect + " FROM Member.STMEMBERLINK WHERE " + aWhereCol + " " + Compare(f.Operator) + " " + ((long)lValue.Value).ToString() + ")";
				};
			}

			Dictionary<string, Condition> lMap = new Dictionary<string, Condition>
			{
				["NAME"] = f =>
				{
					if (string.IsNullOrWhiteSpace(f.Value))
						return null;
					// The accent- and case-insensitive collation lets a name typed without accents
					// or in other case still match, in either name order.
					return "((surname + ' ' + name) COLLATE Latin1_General_CI_AI LIKE " + LikeLit(f.Value) + " COLLATE Latin1_General_CI_AI OR (name + ' ' + surname) COLLATE Latin1_General_CI_AI LIKE " + LikeLit(f.Value) + " COLLATE Latin1_General_CI_AI)";
				},
				["CITY"] = Text("city"),
				["STREET"] = Text("street"),
				["ZIP"] = Text("zip"),
				["EMAIL"] = Text("email_address"),
				["MOBILE"] = Text("mobile_nbr"),
				["PHONE"] = Text("telephone_nbr"),
				["COMPANY"] = f =>
				{
					string lCompany = Text("company_name")(f);
					if (lCompany == null)
						return null;
					// Requires a non-empty company name on top of the text condition, so the
					// NotEquals and NotLike forms do not return members without a company.
					return "ISNULL(company_name, '') <> '' AND " + lCompany;
				},
				["ACCOUNT"] = Text("ISNULL(fin_account_nbr, '')"),
				["BANK"] = Text("ISNULL(fin_company, '')"),
				["SEPACODE"] = Text("ISNULL(sepa_mandate_code, '')"),
				["NOTE"] = Text("note"),
				["CREATEDBY"] = Text("created_by"),
				["SEPAID"] = Text("sepa_mandate_id"),
				["BARCODE"] = Text("barcode"),
				["FILETEXT"] = f =>
				{
					if (string.IsNullOrWhiteSpace(f.Value))
						return null;
					return "member_id " + (f.Operator == FilterOperatorType.NotLike ? "NOT " : "") + "IN (SELECT member_id FROM Member.STMEMBERFILE WHERE file_text LIKE " + LikeLit(f.Value) + ")";
				},
				["LANG"] = f =>
				{
					if (string.IsNullOrWhiteSpace(f.Value))
						return null;
					return "lang_id = " + Lit(f.Value.Trim());
				},
				["PICTURE"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					return lValue.Value != 0m ? "picture IS NOT NULL" : "picture IS NULL";
				},
				["CREDIT"] = Num("credit"),
				["POINTS"] = Num("points"),
				["VISITS"] = Num("count_visits"),
				["REMAINDER"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// Compares the member's total open remainder on lines that have begun, rounded
					// to 2 decimals. A member with no such line has a NULL sum and fails every
					// comparison.
					return "(SELECT ROUND(SUM(p.remainder), 2) FROM Member.STMEMBERPAY p WHERE p.member_id = Member.STMEMBER.member_id AND p.remainder > 0 AND p.sub_begin <= CONVERT(date, dbo.datenow())) " + Compare(f.Operator) + " " + lValue.Value.ToString(CultureInfo.InvariantCulture);
				},
				["MEMBERID"] = Number("member_id"),
				["PARENTID"] = Number("parent_member_id"),
				["LINKS"] = Linked("linked_member_id", "member_id"),
				["LINKEDIN"] = Linked("member_id", "linked_member_id"),
				["TURNSLEFT"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					// Restricted to the SUBID ids when any are given. Only running lines of
					// sub_type 2 are checked against the visits-left comparison.
					return "member_id IN (SELECT member_id FROM Member.STMEMBERPAY WHERE " + (lSubIds.Count > 0 ? "sub_id IN (" + string.Join(",", lSubIds) + ") AND " : "") + "sub_type = 2 AND max_visits_left " + Compare(f.Operator) + " " + ((long)lValue.Value).ToString() + " AND " + cRunning + ")";
				},
				["STATUS"] = In("status_id"),
				["GENDER"] = f =>
				{
					decimal? lValue = Dec(f);
					if (!lValue.HasValue)
						return null;
					return "male = " + ((int)lValue.Value).ToString();
				},
				["SEPASTATUS"] = In("sepa_mandate_status"),
				["CLUB"] = In("owner"),
				["SUBID"] = f =>
				{
					// Reads the ids gathered from all SUBID filters, not this filter's own value.
					// SUBLAST limits the match to each member's last line.
					if (lSubIds.Count == 0)
						return null;
					return cRoot + " IN (SELECT member_id FROM Member.STMEMBERPAY WHERE " + (lLastOnly ? "pay_sequence = dbo.sub_last_pay(member_id) AND " : "") + "sub_id IN (" + string.Join(",", lSubIds) + ")" + (lActiveSubs ? cUsable : "") + ")";
				},
				["SUBLAST"] = f => null,
				["GROUPID"] = f =>
				{
					List<long> lIds = Ids(f);
					if (lIds.Count <= 0)
						return null;
					return cRoot + " IN (SELECT member_id FROM Member.STMEMBERPAY WHERE sub_id IN (SELECT sub_id FROM Member.STSUB WHERE group_id IN (" + string.Join(",", lIds) + "))" + (lActiveSubs ? cUsable : "") + ")";
				},
				["TYPES"] = f =>
				{
					// Builds its parts from the ids of all TYPES filters, ANDed together; an empty
					// set adds nothing. is_active is tested only when exactly one of 1 and 2 is
					// present.
					List<string> lParts = new List<string>();
					if (lTypes.Contains(1L) != lTypes.Contains(2L))
						lParts.Add(lTypes.Contains(1L) ? "is_active = 1" : "is_active = 0");
					if (lTypes.Contains(3L))
						lParts.Add("block = 1");
					if (lTypes.Contains(4L))
						lParts.Add(cRoot + " IN (SELECT member_id FROM Member.STMEMBERSUSPEND WHERE CONVERT(date, dbo.datenow()) BETWEEN suspend_from AND suspend_to)");
					if (lTypes.Contains(5L))
						lParts.Add("newsletter = 1");
					if (lTypes.Contains(6L))
						lParts.Add("EXISTS (SELECT 1 FROM Member.STMEMBERSET s WHERE s.cancelled = 0 AND s.member_id = Member.STMEMBER.member_id AND s.cal_id IN (SELECT cal_id FROM Planner.STCALENDAR WHERE cancelled = 0 AND start_date > dbo.datenow()))");
					// Each of 7 to 10 adds a joiner lookup at a month offset of -1, 0, 1 or 2 from
					// now, and the selected lookups are combined with UNION.
					List<string> lJoiners = new[] { (7L, -1), (8L, 0), (9L, 1), (10L, 2) }
						.Where(x => lTypes.Contains(x.Item1))
						.Select(x => "SELECT member_id FROM dbo.f_joiner_members(DATEADD(month, " + x.Item2.ToString() + ", dbo.datenow()))")
						.ToList();
					if (lJoiners.Count > 0)
						lParts.Add(cRoot + " IN (" + string.Join(" UNION ", lJoiners) + ")");
					List<string> lLeavers = new[] { (11L, -1), (12L, 0), (13L, 1) }
						.Where(x => lTypes.Contains(x.Item1))
						.Select(x => "SELECT member_id FROM dbo.f_leaver_members(DATEADD(month, " + x.Item2.ToString() + ", dbo.datenow()))")
						.ToList();
					if (lLeavers.Count > 0)
						lParts.Add(cRoot + " IN (" + string.Join(" UNION ", lLeavers) + ")");
					// TYPES 14 to 23 select custom member filters 1 to 10, e.g. 14 gives
					// dbo.member_cst_filter_1_text.
					for (int i = 1; i <= 10; i++)
					{
						if (lTypes.Contains(13 + i))
							lParts.Add("dbo.member_cst_filter_" + i.ToString() + "_text(member_id) = 1");
					}
					return lParts.Count != 0 ? string.Join(" AND ", lParts) : null;
				},
				["VISITEDFROM"] = f => Visited("VISITED", true),
				["VISITEDTO"] = f => null,
				["NOTVISITEDFROM"] = f => Visited("NOTVISITED", false),
				["NOTVISITEDTO"] = f => null,
				["SUBBEGINFROM"] = f => f.ValueDate.HasValue ? SubPeriod("SUBBEGIN", 1, 1) : null,
				["SUBBEGINTO"] = f => f.ValueDate.HasValue && Find("SUBBEGINFROM")?.ValueDate == null ? SubPeriod("SUBBEGIN", 1, 1) : null,
				["SUBENDFROM"] = f => f.ValueDate.HasValue ? SubPeriod("SUBEND", 2, AutoEnd()) : null,
				["SUBENDTO"] = f =>
				{
					if (!f.ValueDate.HasValue)
						return null;
					// Besides the period, this excludes members with any non-deleted line of
					// sub_type other than 3 ending after the TO date.
					return (Find("SUBENDFROM")?.ValueDate == null ? SubPeriod("SUBEND", 2, AutoEnd()) + " AND " : "") + cRoot + " NOT IN (SELECT member_id FROM Member.STMEMBERPAY WHERE CONVERT(date, sub_end) > " + DateLit(f.ValueDate.Value.Date) + " AND sub_type <> 3 AND deleted IS NULL)";
				},
				["SUBENDAUTO"] = f => null,
				["BIRTHDAYDAYFROM"] = f =>
				{
					if (!f.ValueDate.HasValue)
						return null;
					// Month and day are folded into one number, e.g. 5 March gives 305, so
					// birthdays compare without the year.
					return "(MONTH(birthday) * 100 + DAY(birthday)) >= " + (f.ValueDate.Value.Month * 100 + f.ValueDate.Value.Day).ToString();
				},
				["BIRTHDAYDAYTO"] = f =>
				{
					if (!f.ValueDate.HasValue)
						return null;
					return "(MONTH(birthday) * 100 + DAY(birthday)) <= " + (f.ValueDate.Value.Month * 100 + f.ValueDate.Value.Day).ToString();
				}
			};
			// INFO1 to INFO30 map to the text columns info_1 to info_30.
			for (int i = 1; i <= 30; i++)
				lMap["INFO" + i.ToString()] = Text("info_" + i.ToString());
			Period(lMap, "LASTVISIT", "last_visit");
			Period(lMap, "CREATED", "created_on");
			Period(lMap, "BIRTHDAY", "birthday");

			/* TYPES and SUBID are evaluated as a whole, so only their first filter is kept. */
			IEnumerable<FilterKeyValueOperator> lUnique = lFilters
				.GroupBy(f => f.Key == "TYPES" || f.Key == "SUBID" ? f.Key : Guid.NewGuid().ToString())
				.Select(g => g.First());
			DLMember.STMEMBERDataTable lTable = new DLMember.STMEMBERDataTable();
			using (DLMemberSearch lSearch = new DLMemberSearch(aUser.ConnectionString))
			{
				lSearch.FillByParms("WHERE 1 = 1" + Where(lUnique, lMap) + " ORDER BY member_id", ref lTable, aLimit, aColumns ?? string.Empty, 0, 1);
				return lTable;
			}
		}

		#endregion Members

		#region History

		/// <summary>
		/// Values are powers of two so callers can combine categories, e.g. Members | Pays is 3.
		/// </summary>
		[Flags]
		public enum HistoryCategories : int
		{
			None = 0,
			Members = 1,
			Pays = 2,
			Stock = 4,
			Invoices = 8,
			Employees = 16,
		}

		/// <summary>
		/// One merged history entry. Only the fields a category's source table provides are set.
		/// </summary>
		public sealed class HistoryChange
		{
			public HistoryCategories Category { get; set; }
			public int MemberId { get; set; }
			public int? PaySequenceNo { get; set; }
			public int? InvoiceId { get; set; }
			public string EmpName { get; set; }
			public string Detail { get; set; }
			public string OldValue { get; set; }
			public string NewValue { get; set; }
			public DateTime? LoggedOn { get; set; }
		}

		public static List<HistoryChange> History(ConnectedUser aUser, int aClubId, HistoryCategories aCategories, string aEmpName, DateTime aFrom, DateTime aTo, int aMemberId, string aType, Func<int, bool> aMemberMatch = null)
		{
			// Without a match function, a member id of 0 accepts every member.
			bool MemberOk(int aId)
			{
				if (aMemberMatch == null)
					return aMemberId == 0 || aId == aMemberId;
				return aMemberMatch(aId);
			}

			// A blank part accepts everything; otherwise a case-insensitive contains-match in the
			// current culture.
			bool Match(string aValue, string aPart)
			{
				if (string.IsNullOrWhiteSpace(aPart))
					return true;
				return (aValue ?? string.Empty).IndexOf(aPart.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
			}

			// The three row readers return null when the column is absent from that table or holds
			// DBNull, so one reader serves every history table.
			string GetString(DataRow aRow, string aColumn)
			{
				if (!aRow.Table.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
					return null;
				return Convert.ToString(aRow[aColumn], CultureInfo.CurrentCulture);
			}

			int? GetInt(DataRow aRow, string aColumn)
			{
				if (!aRow.Table.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
					return null;
				return Convert.ToInt32(aRow[aColumn]);
			}

			DateTime? GetDate(DataRow aRow, string aColumn)
			{
				if (!aRow.Table.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
					return null;
				return Convert.ToDateTime(aRow[aColumn]);
			}

			// A match function means the adapter is queried for all members (id 0), and rows are
			// then checked in memory.
			bool lMemberFilter = aMemberId > 0 || aMemberMatch != null;
			int lMemberId = aMemberMatch != null ? 0 : aMemberId;
			// The employee and type texts are wrapped in % for LIKE in the adapter queries. An
			// empty text gives "%%", which matches any non-NULL value.
			string lEmpPattern = "%" + (aEmpName ?? string.Empty).Trim() + "%";
			string lTypePattern = "%" + (aType ?? string.Empty).Trim() + "%";
			List<HistoryChange> lChanges = new List<HistoryChange>();
			bool lMembers = aCategories.HasFlag(HistoryCategories.Members);
			bool lPays = aCategories.HasFlag(HistoryCategories.Pays);

			if (lMembers || lPays)
			{
				DLMember.STMEMBERHISTORYSEARCHDataTable lTable = new DLMember.STMEMBERHISTORYSEARCHDataTable();
				lTable.BeginLoadData();
				using (STMEMBERHISTORYSEARCHTableAdapter lAdapter = aUser.TableAdapters.MemberHistorySearchTableAdapter)
				{
					// The fill method follows the requested flags. Either way a row's category
					// comes from its pay sequence below.
					if (lMembers && lPays)
						lAdapter.FillMemberAndPaysHistory(lTable, lEmpPattern, aFrom, aTo, lMemberId, aClubId, lTypePattern);
					else if (lMembers)
						lAdapter.FillMemberHistory(lTable, lEmpPattern, aFrom, aTo, lMemberId, aClubId, lTypePattern);
					else
						lAdapter.FillMemberPayHistory(lTable, lEmpPattern, aFrom, aTo, lMemberId, aClubId, lTypePattern);
				}
				foreach (DataRow lRow in lTable.Rows)
				{
					int? lPaySequence = GetInt(lRow, "pay_sequence_no");
					if (aMemberMatch != null && !aMemberMatch(GetInt(lRow, "member_id").GetValueOrDefault()))
						continue;
					lChanges.Add(new HistoryChange
					{
						Category = lPaySequence > 0 ? HistoryCategories.Pays : HistoryCategories.Members,
						MemberId = GetInt(lRow, "member_id").GetValueOrDefault(),
						PaySequenceNo = lPaySequence > 0 ? lPaySequence : null,
						InvoiceId = GetInt(lRow, "invoice_id"),
						EmpName = GetString(lRow, "emp_name"),
						Detail = GetString(lRow, "value_type"),
						OldValue = GetString(lRow, "old_value"),
						NewValue = GetString(lRow, "new_value"),
						LoggedOn = GetDate(lRow, "logged_on")
					});
				}
			}

			// Stock and employee history hold no member, so they are skipped whenever a member
			// filter is set.
			if (aCategories.HasFlag(HistoryCategories.Stock) && !lMemberFilter)
			{
				DLPos.STSTOCKHISTORYDataTable lTable = new DLPos.STSTOCKHISTORYDataTable();
				using (STSTOCKHISTORYTableAdapter lAdapter = aUser.TableAdapters.StockHistoryTableAdapter)
				{
					lAdapter.FillByDates(lTable, aFrom, aTo);
				}
				foreach (DataRow lRow in lTable.Rows)
				{
					HistoryChange lChange = new HistoryChange
					{
						Category = HistoryCategories.Stock,
						EmpName = GetString(lRow, "emp_name"),
						Detail = GetString(lRow, "pos_item_name"),
						OldValue = GetString(lRow, "old_value"),
						NewValue = GetString(lRow, "new_value"),
						LoggedOn = GetDate(lRow, "logged_on")
					};
					// The stock fill takes only dates, so employee and type are matched in memory.
					if (Match(lChange.EmpName, aEmpName) && Match(lChange.Detail, aType))
						lChanges.Add(lChange);
				}
			}

			if (aCategories.HasFlag(HistoryCategories.Invoices))
			{
				DLPos.STINVOICEHISTORYDataTable lTable = new DLPos.STINVOICEHISTORYDataTable();
				using (STINVOICEHISTORYTableAdapter lAdapter = aUser.TableAdapters.InvoiceHistoryTableAdapter)
				{
					lAdapter.FillByDates(lTable, lEmpPattern, aFrom, aTo);
				}
				foreach (DataRow lRow in lTable.Rows)
				{
					HistoryChange lChange = new HistoryChange
					{
						Category = HistoryCategories.Invoices,
						MemberId = GetInt(lRow, "member_id").GetValueOrDefault(),
						InvoiceId = GetInt(lRow, "INVOICE_id"),
						EmpName = GetString(lRow, "emp_name"),
						Detail = GetString(lRow, "value_type"),
						OldValue = GetString(lRow, "old_value"),
						NewValue = GetString(lRow, "new_value"),
						LoggedOn = GetDate(lRow, "logged_on")
					};
					// The employee is already filtered by the adapter; member and type are checked
					// in memory.
					if (MemberOk(lChange.MemberId) && Match(lChange.Detail, aType))
						lChanges.Add(lChange);
				}
			}

			if (aCategories.HasFlag(HistoryCategories.Employees) && !lMemberFilter)
			{
				DLEmployee.STEMPHISTORYDataTable lTable = new DLEmployee.STEMPHISTORYDataTable();
				using (STEMPHISTORYTableAdapter lAdapter = aUser.TableAdapters.EmployeeHistoryTableAdapter)
				{
					lAdapter.FillByDates(lTable, lEmpPattern, aFrom, aTo);
				}
				foreach (DataRow lRow in lTable.Rows)
				{
					HistoryChange lChange = new HistoryChange
					{
						Category = HistoryCategories.Employees,
						EmpName = GetString(lRow, "emp_name"),
						Detail = GetString(lRow, "description"),
						OldValue = GetString(lRow, "old_value"),
						NewValue = GetString(lRow, "new_value"),
						LoggedOn = GetDate(lRow, "logged_on")
					};
					if (Match(lChange.Detail, aType))
						lChanges.Add(lChange);
				}
			}

			// Entries without a time sort first. OrderBy is stable, so equal times keep the
			// category order in which they were added.
			return lChanges.OrderBy(c => c.LoggedOn ?? DateTime.MinValue).ToList();
		}

		#endregion History
	}
}
