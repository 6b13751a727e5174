/*
 * Adds a Popup to this object at Start and passes its SelectedKey to ZappitiController as the new
 * sort method each time the selection changes.
 */
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class SortComponent : MonoBehaviour
    {
        public bool IsVisible;

        public Popup Popup { get; set; }

        private void Start()
        {
            Popup = gameObject.AddComponent<Popup>();
            Popup.LookforTextInChildren = false;
            // The handler ignores its key argument; ValueChanged reads Popup.SelectedKey instead.
            Popup.SelectedValueChanged += (key) =>
            {
                ValueChanged();
            };
        }

        public void ValueChanged()
        {

            ZappitiController.Instance.OnSortMethodChanged(Popup.SelectedKey);
        }
    }
}
