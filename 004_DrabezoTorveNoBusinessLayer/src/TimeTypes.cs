namespace Drabezo.TorveNo.BusinessLayer
{
	public class TimeTypes
	{
    /// <summary>
    /// Values are fixed numbers from 1 to 5, so renumbering changes the meaning of any value stored
    /// as an integer.
    /// </summary>
    public enum Type
    {
      Days = 1,
      Weeks = 2,
      Months = 3, 
      Years = 4,
      Always = 5
    }
	}
}
