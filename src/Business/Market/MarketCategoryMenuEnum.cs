/*
 * Category tabs of the market menu, from account to search.
 */
namespace Assets.Scripts.Business.Market
{
	public enum MarketCategoryMenuEnum
	{
		Account,
		ForYou,
		All,
		Backgrounds,
		Themes,
		Search
	}
}
