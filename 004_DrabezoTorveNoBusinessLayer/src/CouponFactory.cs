/*
 * Creates coupons and reads the coupon settings from parameters: value limits, months of validity
 * and whether coupons are numbered in a series. Add picks an unused random voucher key and inserts
 * through the numbered or the plain path. It then stores optional article and bill links on the
 * same connection and returns the coupon loaded again by id. SearchForGlobal scans every coupon in
 * memory for the global search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class CouponFactory : BusinessObject
	{
		public CouponFactory(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		public decimal MinValue => GetLimit("coupon_min_value", 5m);
		public decimal MaxValue => GetLimit("coupon_max_value", 2500m);

		/// <summary>When true, each coupon gets the next number of the series (stcoupon.coupon_nbr)</summary>
		public bool IsNumberedSeries => GetParameterValue("coupon_nbr_series") == "1";

		/// <summary>
		/// A comma is read as a decimal point, so "7,50" gives 7.50; blank, unparseable, zero or
		/// negative values give the default, such as 5 for MinValue.
		/// </summary>
		private decimal GetLimit(string aParameter, decimal aDefault)
		{
			string lValue = GetParameterValue(aParameter);
			if (string.IsNullOrWhiteSpace(lValue)) {
				return aDefault;
			}
			if (decimal.TryParse(lValue.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal lLimit) && lLimit > 0m) {
				return lLimit;
			}
			return aDefault;
		}

		/// <summary>
		/// Creates a coupon for the given amount (use SubstractAmount to redeem it)
		/// </summary>
		public Coupon Add(decimal aAmount, string aCreatedBy, string aNote = "", int? aOrderId = null, int aOwnerId = 0, int? aBillId = null, int? aMemberId = null, int? aPosItemId = null, DateTime? aValidUntil = null)
		{
			// Validity defaults to 12 months from today unless the parameter is numeric; an
			// explicit aValidUntil wins and is cut to its date.
			int lMonthsValid = 12;
			if (ConnectedUser.Parameters.IsParameterNumeric("coupon_months_valid")) {
				lMonthsValid = GetParameterValueNumeric("coupon_months_valid");
			}

			DateTime lValidUntil = aValidUntil?.Date ?? DateTime.Today.AddMonths(lMonthsValid);

			string lVoucher = GenerateVoucher();

			using (DataLayer.DLPosTableAdapters.STCOUPONTableAdapter lCoupons = TableAdapters.CouponTableAdapter) {
				// Keys are regenerated until none matches an existing row; this check and the
				// insert are separate steps.
				bool lExist = lCoupons.GetDataByKey(lVoucher).Rows.Count > 0;
				while (lExist) {
					lVoucher = GenerateVoucher();
					lExist = lCoupons.GetDataByKey(lVoucher).Rows.Count > 0;
				}

				// Zero or negative member ids are stored as no member.
				int? lMemberId = aMemberId!=null && aMemberId.Value>0 ? aMemberId : null;

				using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
					int lId;
					if (IsNumberedSeries) {
						lId = DLCoupons.InsertNumbered(lConnection, ConnectedUser.Now, aCreatedBy, aAmount, aNote, lValidUntil, aOrderId, aOwnerId, lVoucher, lMemberId).Item1;
					} else {
						// The amount is passed twice, as amount and as the starting remainder; 0
						// is the coupon number for the unnumbered case. Insert returns the id of
						// this coupon's own row.
						lId = lCoupons.Insert(ConnectedUser.Now, aCreatedBy, aAmount, aAmount, aNote, lValidUntil, 0L, aOrderId, aOwnerId, lVoucher, null, lMemberId);
					}
					// the POS article the coupon was sold as
					if (aPosItemId != null && aPosItemId.Value > 0) {
						// A failed article link is only logged, so the coupon is still created;
						// the bill link below has no such guard.
						try {
							DataLayer.DLCoupons.UpdatePosItemId(lConnection, aPosItemId, lId);
						} catch (Exception lException) {
							InsertLoggingError(lException, "Add", string.Format("Coupon {0}: pos_item_id {1} not stored", lId, aPosItemId));
						}
					}
					if (aBillId != null && aBillId.Value>0) {
						DataLayer.DLCoupons.UpdateBillId(lConnection, aBillId, lId);
					}
					// Loaded again by id so the returned object holds the row as stored.
					return new Coupon(ConnectedUser, lId);
				}
			}
		}

		/// <summary>For the global search: coupons by id, voucher key or note</summary>
		public List<SearchHit> SearchForGlobal(string aQuery, int aLimit)
		{
			List<SearchHit> lHits = new List<SearchHit>();
			if (string.IsNullOrWhiteSpace(aQuery)) {
				return lHits;
			}
			string lSafe = aQuery.Trim().Replace("'", "''");
			string lLower = lSafe.ToLower();
			// An integer query also matches a coupon id exactly; key and note match as
			// case-insensitive substrings.
			bool lIsNumeric = int.TryParse(lSafe, out int lNumber);
			Coupons lCoupons = new Coupons(ConnectedUser);
			foreach (Coupon lCoupon in lCoupons.GetList()) {
				string lKey = lCoupon.Key ?? string.Empty;
				string lNote = lCoupon.Note ?? string.Empty;
				if ((lIsNumeric && lCoupon.Id == lNumber) || lKey.ToLower().Contains(lLower) || lNote.ToLower().Contains(lLower)) {
					string lAmount = lCoupon.Amount.ToString("0.00");
					string lValid = lCoupon.ValidTo.ToString("dd/MM/yyyy");
					string lSubtitle = string.IsNullOrWhiteSpace(lNote) ? lAmount + " · " + lValid : lAmount + " · " + lNote;
					lHits.Add(new SearchHit() { Id = lCoupon.Id.ToString(), Title = string.IsNullOrWhiteSpace(lKey) ? lNote : lKey, Subtitle = lSubtitle });
					// The limit is checked after adding, so a limit of zero or less still returns
					// one hit when anything matches.
					if (lHits.Count >= aLimit) {
						break;
					}
				}
			}
			return lHits;
		}

		/// <returns>Returns a string containing the generated voucher</returns>
		public static string GenerateVoucher()
		{
			// The result is ten characters: the two-digit year, then eight characters taken from
			// this array by each random byte modulo the array length.
			char[] lKeys = "ABCDEFGHIJKLMNOPQRSTUVWXYZ01234567890".ToCharArray();
			// two-digit year prefix
			string lYear = DateTime.Today.ToString("yy");
			const int lLength = 8;

			byte[] lBytes = new byte[lLength];
			using (RandomNumberGenerator lRandom = RandomNumberGenerator.Create()) {
				lRandom.GetBytes(lBytes);
			}

			string lResult = lYear + new string(lBytes.Select(b => lKeys[b % lKeys.Length]).ToArray());

			return lResult;
		}
	}
}
