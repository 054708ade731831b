using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	// Shared gift-voucher (coupon) flows: look up, validate, debit and credit back coupons.
	internal static class VoucherPayment
	{
		// Ask for a coupon code and validate it: return null (short message already shown)
		// when empty/unknown/expired/empty-balance.
		public static Coupon Ask(Window aOwner, ConnectedUser aUser)
		{
			// Blank or cancelled input returns null with no message.
			string aCode = MessageDialog.AskText(aOwner, T.Get("lblcoupon"), string.Empty, T.Get("lblcouponcode"));
			if (string.IsNullOrWhiteSpace(aCode))
			{
				return null;
			}
			Coupon aCoupon;
			try
			{
				aCoupon = new Coupon(aUser, aCode.Trim());
			}
			catch
			{
				MessageDialog.Warn(aOwner, T.Get("lblInvalidCoupon"), null);
				return null;
			}
			// Expiry compares dates only, so a voucher is still valid through its last day.
			if (aCoupon.ValidTo.Date < DateTime.Today || aCoupon.Remainder <= 0)
			{
				MessageDialog.Warn(aOwner, T.Get("lblexpired"), null);
				return null;
			}
			return aCoupon;
		}

		// Debit a voucher for a sale. False when the debit fails.
		public static bool Claim(Coupon aCoupon, decimal aAmount, Action<string> aWarn)
		{
			// Zero or negative amounts count as success without touching the balance.
			if (aAmount <= 0)
			{
				return true;
			}
			bool aOk = false;
			try
			{
				aOk = aCoupon.SubstractAmount(aAmount);
			}
			catch (Exception ex)
			{
				DebugLog.Warn("voucher " + aCoupon.Id + " claim: " + ex.Message, "Voucher");
			}
			// Any exception counts as a failed debit, and the caller is told the sale is
			// cancelled.
			if (!aOk && aWarn != null)
			{
				aWarn(T.Or("msgGiftVoucherInsufficientSaleCancelled", "Onvoldoende saldo op cadeaubon {0}; verkoop geannuleerd.").Replace("{0}", aCoupon.Key));
			}
			return aOk;
		}

		// Credit back a claimed amount.
		public static void Refund(ConnectedUser aUser, Coupon aCoupon, decimal aAmount, Action<string> aWarn)
		{
			if (aCoupon == null || aAmount <= 0)
			{
				return;
			}
			bool aOk = false;
			try
			{
				// A refund is a debit of the negated amount.
				aOk = aCoupon.SubstractAmount(-aAmount);
			}
			catch (Exception ex)
			{
				DebugLog.Warn("voucher " + aCoupon.Id + " refund: " + ex.Message, "Voucher");
			}
			if (!aOk && aWarn != null)
			{
				// A failed refund is reported with the amount, since it was debited but not
				// credited back.
				aWarn("Cadeaubon " + aCoupon.Key + ": " + aUser.RoundMoneyCurrency(aAmount) + " afgeboekt maar NIET teruggeboekt.");
			}
		}
	}
}
