/*
 * Status values for a form, and the kinds of block on a redirect, with None as 0.
 */
namespace Drabezo.TorveNo.BusinessLayer.Forms
{
	public enum FormStatus
	{
		Draft = 0,
		Published = 1,
		Closed = 2
	}

	public enum RedirectBlock
	{
		None = 0,
		NoPage = 1,
		Flow = 2,
		MakesMember = 3,
		Procedure = 4
	}
}
