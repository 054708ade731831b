/*
 * Choice of Skip, Replace or KeepBoth when added shifts conflict.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum AddShiftsConflictMode
    {
	    Skip = 0,
	    Replace = 1,
	    KeepBoth = 2
    }
}
