/*
 * Represents one selectable image in an image picker and keeps a local selected flag in step with
 * the shared ImagePickerComponent instance. The picker's behaviour is read once in Awake. In the
 * two multiple modes, selecting adds this element's Id to the picker's list and unselecting
 * removes it. In every other mode, selecting hands this element to the picker as the single
 * selection. Update redraws every frame from the flag, and the border shows while the pointer
 * hovers or the element holds UI focus.
 */
using System;
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
	public class ImagePickerSubElementComponent : MonoBehaviour, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public string IconName;

		public string Name;

		public Guid Id;

		public Text NameTarget;

		public Image ImageTarget;

		public Image ImageSelectedWitness;

		public GameObject ImageBorder;

		private bool _selected;

		private ImagePickerBehaviour _behaviour;

		private void Awake()
		{
			((Graphic)ImageTarget).material = (Resources.Load("Materials/GreyScale") as Material);
			((Graphic)ImageSelectedWitness).material = (Resources.Load("Materials/GreyScale") as Material);
			_selected = false;
			// ImagePickerComponent.Instance must exist when this element wakes, because its
			// behaviour is read here and never read again.
			_behaviour = ImagePickerComponent.Instance.GetBehaviour();
		}

		private void Update()
		{
			if (_selected)
			{
				((Graphic)ImageTarget).color = new Color(1f, 1f, 1f, 1f);
				((Behaviour)ImageSelectedWitness).enabled = true;
			}
			else
			{
				((Graphic)ImageTarget).color = new Color(1f, 1f, 1f, 0.5f);
				((Behaviour)ImageSelectedWitness).enabled = false;
			}
		}

		public void Refresh()
		{
			switch (_behaviour)
			{
			default:
				// In single modes, the element counts as selected when its IconName equals the
				// picker's selected image name.
				if (ImagePickerComponent.Instance.GetImageSelected() == IconName)
				{
					// Refresh calls Select without byUser, so syncing from the picker is passed on
					// as not made by the user.
					Select();
				}
				else
				{
					Unselect();
				}
				break;
			case ImagePickerBehaviour.NormalModeMultiple:
			case ImagePickerBehaviour.PlayerModeMultiple:
				if (ImagePickerComponent.Instance.IsMyIdOnYourList(Id))
				{
					Select();
				}
				else
				{
					Unselect();
				}
				break;
			}
		}

		public void SetImage(Sprite source)
		{
			ImageTarget.sprite = source;
		}

		public void ToggleSelect()
		{
			if (!_selected)
			{
				// Only a toggle to selected is reported with byUser true.
				Select(true);
			}
			else
			{
				Unselect();
			}
		}

		public void Select(bool byUser = false)
		{
			// Without a picker instance, the flag is left unchanged.
			if (ImagePickerComponent.Instance == null)
			{
				return;
			}
			if (_behaviour != ImagePickerBehaviour.NormalModeMultiple && _behaviour != ImagePickerBehaviour.PlayerModeMultiple)
			{
				ImagePickerComponent.Instance.SetImageSelectedSingle(this, byUser);
			}
			else if (_behaviour == ImagePickerBehaviour.NormalModeMultiple || _behaviour == ImagePickerBehaviour.PlayerModeMultiple)
			{
				ImagePickerComponent.Instance.AddNewId(Id);
			}
			_selected = true;
		}

		public void Unselect()
		{
			// In single modes, only the local flag is cleared and the picker is not told.
			if (_behaviour == ImagePickerBehaviour.NormalModeMultiple || _behaviour == ImagePickerBehaviour.PlayerModeMultiple)
			{
				ImagePickerComponent.Instance.RemoveId(Id);
			}
			_selected = false;
		}

		internal bool IsSelected()
		{
			return _selected;
		}

		public void ToggleShow(bool selected)
		{
			ImageBorder.SetActive(selected);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			ToggleShow(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			ToggleShow(false);
		}

		public void OnSelect(BaseEventData eventData)
		{
			ToggleShow(true);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			ToggleShow(false);
		}
	}
}
