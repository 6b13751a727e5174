using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.Menu.Buttons
{
    /// <summary>
    /// Plain menu button that records itself as the last focused one when selected, and as the
    /// selected one when clicked or submitted, like ActorButtonComponent does for posters.
    /// </summary>
    public class ButtonComponent : MonoBehaviour, ISelectHandler, ISubmitHandler, IPointerClickHandler
    {
        public static ButtonComponent LastFocused { get; set; }
        public static ButtonComponent Selected { get; set; }

        public void OnSelect(BaseEventData eventData)
        {
            LastFocused = this;
        }

        public void OnSubmit(BaseEventData eventData)
        {
            LastFocused = this;
            Selected = this;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            LastFocused = this;
            Selected = this;
        }
    }
}
