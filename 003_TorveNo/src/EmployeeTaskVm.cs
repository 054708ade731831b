/*
 * Wraps business records as list rows. A task row reads every value straight from its EmployeeTask
 * and keeps no state of its own. Because those values are computed, a bound view sees a status
 * change only after the caller calls Refresh. The absence and colour items are plain holders that
 * the caller fills.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo;

//----------------------------------------------------------------------------------------
/// <summary>Eén takenlijst-rij rond een taak van de medewerker</summary>
public class EmployeeTaskVm : ObservableObject
{
	/// <summary>
	/// Task must be set before any of the read-only properties below is read, because each of them
	/// dereferences it.
	/// </summary>
	public EmployeeTask Task { get; set; }

	public int Id => Task.Id;

	public string Subject => Task.Subject;

	public DateTime? DueDate => Task.PlannedDate;

	public DateTime CreatedOn => Task.CreatedOn;

	public string CreatedBy => Task.CreatedBy;

	public bool IsWarning => Task.TaskType == EmployeeTask.TaskTypeType.Popup;

	public bool IsFinished => Task.TaskStatus == EmployeeTask.TaskStatusType.Finished;

	/// <summary>
	/// Compares the raw numeric value of the status with -1 rather than with a named status.
	/// </summary>
	public bool IsRecurring => (int)Task.TaskStatus == -1;

	/// <summary>De status-eigenschappen opnieuw melden</summary>
	public void Refresh()
	{
		// Raises notification for only these two flags; the other task-derived properties are not
		// re-announced here.
		OnPropertyChanged(nameof(IsFinished));
		OnPropertyChanged(nameof(IsRecurring));
	}
}
//----------------------------------------------------------------------------------------
/// <summary>Eén verlofaanvraag in de verlofhistorie: type, periode, gevraagde dagen en de stand</summary>
public class EmployeeAbsenceVm
{
	public int Id { get; set; }

	public string TypeText { get; set; }

	public DateTime From { get; set; }

	public DateTime To { get; set; }

	/// <summary>
	/// Days is kept as ready-made text, so the caller decides its formatting.
	/// </summary>
	public string Days { get; set; }

	public string StatusText { get; set; }

	/// <summary>Voor de kleur: wacht / toegekend / afgekeurd</summary>
	public string StatusKind { get; set; }

	public string RecordedBy { get; set; }

	public bool IsPending { get; set; }
}
//----------------------------------------------------------------------------------------
/// <summary>Eén kleurkeuzepunt</summary>
public class EmployeeColorVm
{
	/// <summary>
	/// The brush and text are set separately by the caller, and nothing here derives them from
	/// Argb.
	/// </summary>
	public int Argb { get; set; }

	public System.Windows.Media.Brush Brush { get; set; }

	public string Text { get; set; }
}
//----------------------------------------------------------------------------------------
