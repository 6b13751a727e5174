/*
 * Base for dropdown boxes on the connect screen, wrapping a DropdownElementComponent on the same
 * object and a MultiActionPopup below it. Subclasses implement Fill as a coroutine. They can call
 * Init to require the dropdown, BaseUpdate to record focus and ReloadPopup to refresh the list.
 * Popup value changes are forwarded to SelectionChanged listeners, and the static LastFocused is
 * shared by every box.
 */
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Auth
{
    public abstract class ConnectAbstractDropBox : MonoBehaviour
    {
        /// <summary>
        /// Shared across all subclasses and instances; holds whichever box last saw its button
        /// highlighted in BaseUpdate.
        /// </summary>
        public static ConnectAbstractDropBox LastFocused
        {
            get;
            set;
        }

        private MultiActionPopup _popup;
        protected DropdownElementComponent _dropDown;
        public System.Action<object> SelectionChanged;

        public DropdownElementComponent DropDown
        {
            get
            {
                if (this._dropDown == null)
                {
                    this._dropDown = GetComponent<DropdownElementComponent>();
                }
                return _dropDown;
            }
        }

        public MultiActionPopup Popup
        {
            get
            {
                // Looked up and subscribed only on first access; later calls reuse the cached
                // popup, so the handler is attached once per box.
                if (_popup == null)
                {
                    _popup = GetComponentInChildren<MultiActionPopup>();
                    _popup.SelectedValueChanged += _popup_SelectedValueChanged;
                }
                return _popup;
            }
        }

        public virtual void Init()
        {
            if (this.DropDown == null)
            {
                throw new System.Exception("There is no DropdownElementComponent, cannot proceed");
            }
        }

        /// <summary>
        /// Receives the key but forwards the popup's SelectedValue to listeners.
        /// </summary>
        private void _popup_SelectedValueChanged(object key)
        {
            if (SelectionChanged != null)
                SelectionChanged(_popup.SelectedValue);
        }

        public abstract IEnumerator Fill();

        public ConnectComponent ConnectComponent { get; set; }

        protected virtual void ReloadPopup()
        {
            Popup.Reload(Popup.SelectedKey);
        }

        private void OnDestroy()
        {
            // Drops all listeners so none are invoked through this box after it is destroyed.
            SelectionChanged = null;
        }

        public string GetCurrentlySelectedKey()
        {
            return Popup.SelectedKey;
        }

        protected void BaseUpdate()
        {
            if (this.DropDown.Button.animator != null && this.DropDown.Button.animator.GetBool("Highlighted"))
            {
                ConnectAbstractDropBox.LastFocused = this;
            }
        }

        public bool IsEmpty()
        {
            return this._popup.IsEmpty();
        }

        public GameObject SelectableGameObject()
        {
            return this.Popup.gameObject;
        }
    }
}
