/*
 * Comparison operators for filters, with Equals as zero and the default.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum FilterOperatorType
	{
		Equals = 0,
		LessThan = 1,
		LessThanEqual = 2,
		GreaterThan = 3,
		GreaterThanEqual = 4,
		NotEquals = 5,
		Like = 6,
		In = 7,
		NotLike = 8,
		NotIn = 9
	}
}
