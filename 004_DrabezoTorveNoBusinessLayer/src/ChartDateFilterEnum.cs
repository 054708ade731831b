/*
 * Numbers follow the order of addition, not span length: last30days is 6 while last1year is 4, so
 * sort by meaning rather than by value.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Extended date filter for analytics dashboards.
	/// </summary>
	public enum ChartDateFilterEnum
	{
		today = 0,
		last7days = 1,
		thismonth = 2,
		previousmonth = 3,
		last1year = 4,
		customdate = 5,
		last30days = 6,
		last2year = 7,
		last6months = 8,
		last60days = 9,
		last90days = 10,
		next3months = 11,
		next6months = 12,
		last3year = 13,
		last5year = 14,
		last10year = 15
	}
}
