/*
 * Displays one market entry's details in a Selectable panel. Show fills the texts and turns on the
 * canvas and the preview and buy selectables. Hide turns those off and leaves the texts in place
 * until the next Show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Market
{
	public class MarketResult : Selectable
	{
		[SerializeField] private Canvas _canvas;
		
		[SerializeField] private Selectable _preview; //play button
		[SerializeField] private Selectable _buyButton;
		
		[SerializeField] private Text _title;
		[SerializeField] private Text _description;
		[SerializeField] private Text _rating;
		[SerializeField] private Text _category;
		[SerializeField] private Text _price;
		[SerializeField] private Text _date;

		public void Show(string title, string description, int rating, string category, int price, string date)
		{
			_title.text = title;
			_description.text = description;
			// Shown as a score out of 100, for example 73 becomes "73/100".
			_rating.text = $"{rating}/100";
			_category.text = category;
			// The price is wrapped in rich-text tags for bold, colour and size 50, so rich text
			// must be enabled on this Text. For example, 1200 is rendered inside those tags after
			// "Prix : ".
			_price.text = $"<b>Prix : <color=#F7972E><size=50>{price}</size></color></b>";
			_date.text = date;
			
			_canvas.enabled = true;
			_preview.enabled = true;
			_buyButton.enabled = true;
		}

		public void Hide()
		{
			_canvas.enabled = false;
			_preview.enabled = false;
			_buyButton.enabled = false;
		}
		
		public void ClickBuyButton()
		{
		}

		public void ClickPreviewButton()
		{
		}
	}
}
