namespace TorveNo;

//----------------------------------------------------------------------------------------
/// <summary>Eén club met het vinkje: hoort de medewerker bij die club, dan aan</summary>
public class EmployeeClubVm : ObservableObject
{
	private bool _checked;

	public int Id { get; set; }

	public string Name { get; set; }

	public bool IsChecked
	{
		get { return _checked; }
		// Changed fires only on a real change, because Set reports whether the value was
		// different.
		set { if (Set(ref _checked, value)) Changed?.Invoke(); }
	}

	public event System.Action Changed;
}
//----------------------------------------------------------------------------------------
