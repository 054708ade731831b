/*
 * City lookup mode: by prefix, zip code or city name.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum CitySearchMode
	{
		Prefix = 0,
		Zip = 1,
		CityName = 2
	}
}
