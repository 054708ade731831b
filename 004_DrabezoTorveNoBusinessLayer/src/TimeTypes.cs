namespace Drabezo.TorveNo.BusinessLayer
{
	public class TimeTypes
	{
    /// <summary>
    /// Values are fixed numbers, so renumbering changes the meaning of any value stored
    /// as an integer.
    /// </summary>
    public enum Type
    {
      // An unset unit (duration_unit 0).
      Unknown = 0,
      Days = 1,
      Weeks = 2,
      Months = 3, 
      Years = 4,
      Always = 5,
      // A month unit that the sign-up tablet's contracts tell apart from Months.
      MaandAJ = 6
    }
	}
}
