/*
 * Plain data holder for one market entry: title, description, rating, category, price and date.
 */
namespace Assets.Scripts.Components.Market
{
	public class MarketItem
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public int Rating { get; set; }
		public string Category { get; set; }
		public int Price { get; set; }
		public string Date { get; set; }
			
	}
}
