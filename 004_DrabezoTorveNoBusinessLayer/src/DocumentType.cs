/*
 * Document kinds numbered from 1, so zero matches no member.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum DocumentType
	{
		Document = 1,
		Reminder = 2,
		Fittest = 3
	}
}
