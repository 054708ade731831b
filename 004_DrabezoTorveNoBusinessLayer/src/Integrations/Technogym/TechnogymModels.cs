/*
 * A request contract with a settable token, and membership operation types numbered 0 to 5.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Technogym
{
	public interface ITokenRequest
	{
		string Token { get; set; }
	}

	public enum MembershipOperationTypes
	{
		Subscribe = 0,
		Renew = 1,
		UnSubscribe = 2,
		Update = 3,
		Froze = 4,
		UnFroze = 5
	}
}
