/*
 * A tab that stores its index and, on a pointer click or a touch, asks the parent center to select
 * that index; Select and Deselect only show or hide the highlight object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components
{
    public class NotificationsCenterTabComponent : MonoBehaviour, IPointerClickHandler
    {

        public Text TabText;
        public GameObject TabSelection;
        public TabFilterType TabFilter;
        public NotificationsCenterComponent NotificationsCenterParent;
        private TouchReceiverButton _touchReceiverButton;

        private int _index;

        /// <summary>
        /// Must run before any click, since _index defaults to 0 and the parent would otherwise be
        /// sent the first tab's index.
        /// </summary>
        public void Prepare(int index)
        {
            _index = index;
        }

        public void Select()
        {
            TabSelection.SetActive(true);
        }

        public void Deselect()
        {
            TabSelection.SetActive(false);
        }

        public void SelectFromTouch()
        {
            NotificationsCenterParent.TabSelect(_index);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            NotificationsCenterParent.TabSelect(_index);
        }
    }
}
