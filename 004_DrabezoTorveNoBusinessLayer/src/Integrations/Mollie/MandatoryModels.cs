/*
 * Byte-backed states for a card mandate and a card charge; the default value 0 is Pending and
 * Planned respectively.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Mollie
{
	public enum CardMandateStatus : byte
	{
		Pending = 0,
		Valid = 1,
		Invalid = 2,
		Revoked = 3,
		Replaced = 4
	}

	public enum CardChargeStatus : byte
	{
		Planned = 0,
		Notified = 1,
		Submitted = 2,
		Paid = 3,
		Failed = 4,
		Chargeback = 5,
		Skipped = 6
	}
}
