/*
 * Activity pricing modes: per person or whole activity, full or prorated series.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum ActivityCostType
    {
	    PricePerPerson2ndMemberMandatory = 0,
	    PriceWholeActivity2ndMemberMandatory = 1,
	    PriceFullSeries = 2,
	    PriceProrataSeries = 3
    }
}
