/*
 * Implements a market left-panel category entry as a UI Button. Gaining or losing focus swaps only
 * the text colour. Submitting paints the background with the selected colour and raises
 * OnChooseCategory with this entry's category. Deselect resets only the background, so focus state
 * and chosen state are tracked separately. Colours must come from SetColor first, because they
 * otherwise keep Color's default value.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Business.Market;

namespace Assets.Scripts.Components.Market
{
	public class LeftPanelOption : Button
	{
		public event Action<MarketCategoryMenuEnum> OnChooseCategory;
		
		/// <summary>
		/// Serialized, so it can be set in the inspector; SetCategory and SetInspectorData
		/// overwrite it at runtime.
		/// </summary>
		[SerializeField] private MarketCategoryMenuEnum _marketMenuCategory;
		[SerializeField] private Image _back;
		[SerializeField] private Text _text;
					
		private Color _textOverColor;
		private Color _textNotOverColor;
		private Color _backSelectedColor;
		private Color _backNotSelectedColor;
		
		
		public void SetColor(Color textOverColor, Color textNotOverColor, Color backSelectedColor, Color backNotSelectedColor)
		{
			_textOverColor = textOverColor;
			_textNotOverColor = textNotOverColor;
			_backSelectedColor = backSelectedColor;
			_backNotSelectedColor = backNotSelectedColor;
		}

		public void SetCategory(MarketCategoryMenuEnum category)
		{
			_marketMenuCategory = category;
		}

		public override void OnSubmit(BaseEventData eventData)
		{
			base.OnSubmit(eventData);

			_back.color = _backSelectedColor;
			// Sets the hover text colour again so the text stays highlighted alongside the
			// selected background.
			_text.color = _textOverColor;
			
			OnChooseCategory?.Invoke(_marketMenuCategory);
		}

		/// <summary>
		/// Called by code to unmark the chosen category. Unlike OnDeselect, which handles focus
		/// loss, it leaves the text colour untouched.
		/// </summary>
		public void Deselect()
		{
			_back.color = _backNotSelectedColor;
		}
		
		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			_text.color = _textOverColor;
		}
		
		public override void OnDeselect(BaseEventData eventData)
		{
			base.OnDeselect(eventData);
			_text.color = _textNotOverColor;
		}

		public void SetInspectorData(MarketCategoryMenuEnum category, Image back, Text text)
		{
			_marketMenuCategory = category;
			_back = back;
			_text = text;
		}

		public Image GetBack()
		{
			return _back;
		}
		
		public Text GetText()
		{
			return _text;
		}

		public MarketCategoryMenuEnum GetCategory()
		{
			return _marketMenuCategory;
		}
	}
}
