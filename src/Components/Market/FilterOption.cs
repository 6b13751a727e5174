/*
 * Implements a market letter-filter option as a UI Button whose text styling reflects both
 * navigation focus and whether its filter is applied. Focus events (OnSelect/OnDeselect) only swap
 * the text colour. Submitting calls OnSelectFilter, which marks the option applied, makes the text
 * bold and taller through its LayoutGridTextElement, and raises OnMarketLetterFilterApplied with
 * the stored filter. OnDeselectFilter undoes that styling. The text reference, the colours from
 * SetColor and the filter from SetFilter must be set before interaction, since every styling path
 * reads them.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Business.Market;
using Assets.Scripts.Components.Layout;

namespace Assets.Scripts.Components.Market
{
	public class FilterOption : Button
	{
		public event Action<MarketFilterLetterEnum> OnMarketLetterFilterApplied;
		
		[SerializeField] private Text _text;
		
		private Color _textOverColor;
		private Color _textNotOverColor;
		private Color _textSelectedColor;
	
		/// <summary>
		/// Remembers that this option is the applied filter, so that losing focus restores the
		/// selected colour rather than the idle one.
		/// </summary>
		private bool _selected; // is a filter already selected ?

		private MarketFilterLetterEnum _filter;
		
		public void SetInspectorData(Text text)
		{
			_text = text;
		}

		public void SetText(string textData)
		{
			_text.text = textData;
		}

		public void SetColor(Color unfocusedColor, Color focusedColor, Color selectedColor)
		{
			_textNotOverColor = unfocusedColor;
			_textOverColor = focusedColor;
			_textSelectedColor = selectedColor;
		}

		public Text GetText()
		{
			return _text;
		}

		public void SetFilter(MarketFilterLetterEnum filter)
		{
			_filter = filter;
		}

		public MarketFilterLetterEnum GetFilter()
		{
			return _filter;
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			OnOver();
		}

		private void OnOver()
		{
			_text.color = _textOverColor;
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			base.OnDeselect(eventData);
			OnNotOver();
		}

		private void OnNotOver()
		{
			// For example, an applied option that loses focus goes back to _textSelectedColor,
			// while an unapplied one goes back to _textNotOverColor.
			_text.color = _selected ? _textSelectedColor : _textNotOverColor;
		}

		public override void OnSubmit(BaseEventData eventData)
		{
			base.OnSubmit(eventData);
			
			OnSelectFilter();
		}

		/// <summary>
		/// Passing invokeEvent as false shows the applied styling without notifying listeners.
		/// Nothing here clears other options, so unapplying the previous one is up to the caller.
		/// </summary>
		public void OnSelectFilter(bool invokeEvent = true)
		{
			_selected = true;
			
			// style of the text when the filter is selected
			_text.fontStyle = FontStyle.Bold;
			_text.color = _textSelectedColor;

			// The text object must carry a LayoutGridTextElement, otherwise the next line throws.
			// Raising RelativeHeight from .3 to .5 enlarges the applied letter, and Recalculate
			// makes the change take effect.
			var layoutGridTextElement = _text.GetComponent<LayoutGridTextElement>();
			layoutGridTextElement.RelativeHeight = .5f;
			layoutGridTextElement.Recalculate();
			if (invokeEvent)
			{
				OnMarketLetterFilterApplied?.Invoke(_filter);
			}
		}

		public void OnDeselectFilter()
		{
			// The idle colour is set even if the option currently has focus; it stays until the
			// next focus change.
			_selected = false;
			
			// style of the text when the filter is not selected
			_text.color = _textNotOverColor;
			_text.fontStyle = FontStyle.Normal;
			
			var layoutGridTextElement = _text.GetComponent<LayoutGridTextElement>();
			layoutGridTextElement.RelativeHeight = .3f;
			layoutGridTextElement.Recalculate();
		}
		
		public bool IsSelected()
		{
			return _selected;
		}
	}
}
