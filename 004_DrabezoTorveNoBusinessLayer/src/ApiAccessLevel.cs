/*
 * API access levels, ordered numerically from None through Read to Write.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum ApiAccessLevel
	{
		None = 0,
		Read = 1,
		Write = 2
	}
}
