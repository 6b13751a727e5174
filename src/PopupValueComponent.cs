/*
 * Shows a border around a popup entry while the pointer is over it or while it holds selection,
 * and hides it on pointer exit or deselect.
 */
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PopupValueComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler {

    public Image Icon;

    public Text Caption;

    public Button Button;

    public GameObject ImageBorder;

    public OnHighlightCatcherComponent OnHighlightCatcher { get; set; }

    /// <summary>
    /// Pointer and selection events share this one flag, so pointer exit hides the border even
    /// while the entry stays selected.
    /// </summary>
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
