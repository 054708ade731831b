/*
 * Holds one form's stored header: its identity, status, settings and draft JSON, the revision
 * counters that track publishing, and submission totals; HasUnpublishedChanges compares the draft
 * revision with the published one.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
public class FormRecord
{
	public int FormId { get; set; }

	public string PublicId { get; set; } = "";

	public int OwnerId { get; set; }

	public string Name { get; set; } = "";

	public FormStatus Status { get; set; }

	public string Language { get; set; }

	public string SettingsJson { get; set; }

	public string DraftJson { get; set; }

	public int DraftRevision { get; set; }

	public int? PublishedVersionId { get; set; }

	public int? PublishedRevision { get; set; }//DraftRevision value that was published; different from DraftRevision = unpublished changes

	public int? PublishedVersionNo { get; set; }

	public DateTime? PublishedOn { get; set; }

	public DateTime CreatedOn { get; set; }

	public int CreatedBy { get; set; }

	public DateTime ModifiedOn { get; set; }

	public int ModifiedBy { get; set; }

	public int SubmissionCount { get; set; }

	public DateTime? LastSubmissionOn { get; set; }

	/// <summary>
	/// A never-published form (PublishedRevision null) always reports changes; DraftRevision 5 with
	/// PublishedRevision 4 gives true, and 5 with 5 gives false.
	/// </summary>
	public bool HasUnpublishedChanges => PublishedRevision == null || PublishedRevision != DraftRevision;
}
}
