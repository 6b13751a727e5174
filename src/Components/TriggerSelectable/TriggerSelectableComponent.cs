/*
 * Invokes OnSelected every frame while the EventSystem's current selection is this GameObject, so
 * it repeats rather than firing once.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.TriggerSelectable
{
	public class TriggerSelectableComponent : MonoBehaviour
	{
		public Action OnSelected;
		public Selectable Selectable;

		void Start()
		{
		}

		void Update()
		{
			if (OnSelected != null && EventSystem.current.currentSelectedGameObject == gameObject)
			{
				OnSelected();
			}
		}

	}
}
