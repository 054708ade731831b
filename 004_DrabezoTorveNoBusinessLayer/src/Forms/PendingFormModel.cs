/*
 * Plain data for one pending required form: its public id, name and link.
 */
namespace Drabezo.TorveNo.BusinessLayer.Forms
{
	public class PendingFormModel
	{
		public string PublicId { get; set; }
		public string Name { get; set; }
		public string Url { get; set; }
	}
}
