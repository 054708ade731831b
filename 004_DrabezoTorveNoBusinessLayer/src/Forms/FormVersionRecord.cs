using System;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
/// <summary>
/// A published snapshot of a form; submissions point to the VersionId they were answered on.
/// </summary>
public class FormVersionRecord
{
	public int VersionId { get; set; }

	public int FormId { get; set; }

	public int VersionNo { get; set; }//1.. order per form

	public string TreeJson { get; set; } = "";//the form structure (questions, answers, branching...)

	public string TextsJson { get; set; }//optional translations per language

	/// <summary>
	/// The form's DraftRevision at the moment this version was published.
	/// </summary>
	public int DraftRevision { get; set; }

	public DateTime PublishedOn { get; set; }

	public int PublishedBy { get; set; }
}
}
