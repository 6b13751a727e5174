/*
 * Represents a focusable screen region that the NavigationController moves focus between. FocusIn
 * raises OnFocusIn, registers with the controller, can hide the menus through RootController, and
 * sets the parent canvas's pixel-perfect flag. FocusOut saves the controller's current selection
 * into SelectedElement, raises OnFocusOut, unregisters, restores the menus and may destroy the
 * object. OnInput maps input-manager buttons and axes to the UnityEvents. CurrentSelectedElement
 * and FirstElement decide which child selectable gets focus. Destroying the object runs FocusOut,
 * and _isFocusingOut keeps that to a single run per focus cycle.
 */
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.NavigationHelpers
{
    public class ViewComponent : MonoBehaviour
    {
        [SerializeField]
        public bool FocusOnStart;
        [SerializeField]
        public bool DefaultNavigation;
        [SerializeField]
        public bool UnFocusOnSubmit;
        [SerializeField]
        public bool UnFocusOnCancel;
        [SerializeField]
        public bool DestroyOnCancel;
        [SerializeField]
        public bool DestroyOnFocusOut;
        [SerializeField]
        public bool HideMenus;
        /// <summary>
        /// Read only when HideMenus is set: true makes the root canvas transparent while this view
        /// has focus, and false keeps it opaque.
        /// </summary>
        [SerializeField]
        public bool HideContextualMenuOnHideMenu = true;
        /// <summary>
        /// Copied to the parent Canvas.pixelPerfect on each FocusIn.
        /// </summary>
        [SerializeField]
        public bool PixelPerfectParent = true;

        public bool IsMenuView { get; set; }

        /// <summary>
        /// Holds the remembered selection. FocusOut fills it and CurrentSelectedElement returns it
        /// in preference to searching.
        /// </summary>
        private GameObject _selected;

        public GameObject SelectedElement
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
            }
        }

        [SerializeField]
        public Selectable selectable;

        /// <summary>
        /// Root searched for child selectables; Awake falls back to this object when it is left
        /// unset.
        /// </summary>
        [SerializeField]
        public GameObject Target;        

        [SerializeField]
        public UnityEvent OnFocusIn;
        [SerializeField]
        public UnityEvent OnFocusOut;
        [SerializeField]
        public UnityEvent OnUp;
        [SerializeField]
        public UnityEvent OnDown;
        [SerializeField]
        public UnityEvent OnLeft;
        [SerializeField]
        public UnityEvent OnRight;
        [SerializeField]
        public UnityEvent OnSubmit;
        [SerializeField]
        public UnityEvent OnCancel;
        [SerializeField]
        public UnityEvent OnPlay;
        [SerializeField]
        public UnityEvent OnPreviousMedia;
        [SerializeField]
        public UnityEvent OnNextMedia;
        [SerializeField]
        public  UnityEvent OnCurrentlySelectedChangedAction;


        /// <summary>
        /// Cached list that Start, CurrentSelectedElement and IsInView each rebuild with different
        /// filters, so its contents depend on which of them ran last.
        /// </summary>
        private List<Selectable> _selectables;
        public bool ForbidScreenSaver;

        void Awake()
        {
            // Done in Awake so Target is already set when this or any other component's Start uses
            // it.
            Target = Target != null ? Target : gameObject;
        }

        // Use this for initialization
        void Start()
        {
            if (ZappitiController.Instance != null)
            {
                // Each selection change then triggers the soundtrack lookup; this is hooked only
                // if the controller exists when Start runs.
                OnCurrentlySelectedChangedAction.AddListener(ZappitiController.Instance.SoundtrackHelper.FindIdAndLaunchSoundtrack);
            }

            selectable = selectable ?? GetComponent<Selectable>();
            // Leaves out scrollbars and the view's own Selectable; inactive children are skipped
            // because the include-inactive flag is not passed.
            _selectables = Target.GetComponentsInChildren<Selectable>().Where(s => !(s is Scrollbar) && s.gameObject != gameObject).ToList();

            if (FocusOnStart)
            {
                FocusIn();
            }

            IsMenuView = GetComponentInChildren<MenuComponent>() != null;
            if (!IsMenuView)
            {
                IsMenuView = GetComponentInChildren<SynopsisComponent>() != null;
            }
        }

        /// <summary>
        /// Polls the legacy Input manager with GetButtonDown and GetButtonUp, which are true only
        /// in the frame of the press or release, so this must be called every frame to catch them.
        /// </summary>
        public void OnInput()
        {
            if (Input.GetButtonDown("Submit"))
            {
                // Focus is released before OnSubmit fires. If the selected object is itself a view
                // with a Selectable and a selection, focus then moves into that nested view.
                if (UnFocusOnSubmit) FocusOut();

                var viewInput = EventSystem.current.currentSelectedGameObject != null ? EventSystem.current.currentSelectedGameObject.GetComponent<ViewComponent>() : null;
                if (viewInput != null && viewInput.IsInteractable() && viewInput.CurrentSelectedElement != null)
                {
                    viewInput.FocusIn();
                }

                if (OnSubmit != null) OnSubmit.Invoke();
            }

            if (Input.GetButtonDown("Cancel"))
            {
                // OnCancel fires first. UnFocusOnCancel takes precedence over DestroyOnCancel,
                // although FocusOut can still destroy the object when DestroyOnFocusOut is set.
                if (OnCancel != null) OnCancel.Invoke();

                if (UnFocusOnCancel) FocusOut();
                else if (DestroyOnCancel)
                {
                    Destroy(gameObject);
                }
            }

            // Axes are read every frame, so a held stick at 0.6 raises OnRight in every frame it
            // is held; values within float tolerance of zero count as no input.
            if (!Mathf.Approximately(Input.GetAxis("Horizontal"), 0f))
            {
                if (Input.GetAxis("Horizontal") > 0f)
                {
                    if (OnRight != null) OnRight.Invoke();
                }
                if (Input.GetAxis("Horizontal") < 0f)
                {
                    if (OnLeft != null) OnLeft.Invoke();
                }
            }

            if (!Mathf.Approximately(Input.GetAxis("Vertical"), 0f))
            {
                if (Input.GetAxis("Vertical") > 0f)
                {
                    if (OnUp != null) OnUp.Invoke();
                }
                if (Input.GetAxis("Vertical") < 0f)
                {
                    if (OnDown != null) OnDown.Invoke();
                }
            }            

            // The media buttons fire on release, unlike Submit and Cancel, which fire on press.
            if (Input.GetButtonUp("Play"))
            {
                if (OnPlay != null) OnPlay.Invoke();
            }
            if (Input.GetButtonUp("NextMedia"))
            {
                if (OnNextMedia != null) OnNextMedia.Invoke();
            }
            if (Input.GetButtonUp("PreviousMedia"))
            {
                if (OnPreviousMedia != null) OnPreviousMedia.Invoke();
            }
        }

        public void DestroyIfHasFocus()
        {
            if (NavigationController.Instance.HasFocus(this))
            {
                // Destroying leads to OnDestroy, which runs FocusOut, so the controller is
                // unfocused as well.
                Destroy(gameObject);                
            }
        }

        private bool _isFocusingOut;

        public void FocusIn()
        {
            // Clearing the guard allows the next FocusOut to run again.
            _isFocusingOut = false;
            if (OnFocusIn != null) OnFocusIn.Invoke();

            if (NavigationController.Instance != null)
            {
                NavigationController.Instance.Focus(this);
            }

            if (HideMenus)
            {
                RootController.Instance.PosterWallUsed = true;

                RootController.Instance.SetLoginBackgroundVisible(true);

                if (HideContextualMenuOnHideMenu)
                {
                    RootController.Instance.Canvas.GetComponent<CanvasGroup>().alpha = 0;   
                }
                else
                {
                    RootController.Instance.Canvas.GetComponent<CanvasGroup>().alpha = 1; 
                }
            }

            SetPixelPerfectParent();
        }

        public void SetPixelPerfectParent()
        {
            var parentCanvas = gameObject.GetComponentInParent<Canvas>();
            if (parentCanvas != null)
            {
                parentCanvas.pixelPerfect = PixelPerfectParent;
            }
        }

        public void FocusOut()
        {
            // Guards against re-entry: an OnFocusOut handler, or the Destroy call below that later
            // reaches OnDestroy, calling FocusOut again returns at once.
            if (_isFocusingOut) return;

            // Without an EventSystem nothing happens and the guard stays unset.
            if (EventSystem.current != null)
            {
                if (NavigationController.Instance != null)
                {
                    // Saving the controller's current selection lets the next
                    // CurrentSelectedElement return to the same element.
                    SelectedElement = NavigationController.Instance.GetCurrentSelected(this);
                }
                
                _isFocusingOut = true;

                if (OnFocusOut != null) OnFocusOut.Invoke();

                // Puts the alpha back only in the case where FocusIn set it to 0.
                if (HideMenus && HideContextualMenuOnHideMenu)
                {
                    RootController.Instance.Canvas.GetComponent<CanvasGroup>().alpha = 1;
                }

                if (NavigationController.Instance != null)
                {
                    NavigationController.Instance.Unfocus(this);                    
                }

                if (HideMenus)
                {
                    RootController.Instance.PosterWallUsed = false;

                    RootController.Instance.SetLoginBackgroundVisible(false);
                }

                if (DestroyOnFocusOut)
                {
                    Destroy(gameObject);
                }
            }

        }

        private void OnDestroy()
        {
            // Makes sure a view destroyed while focused unregisters; after an earlier FocusOut
            // this returns at once because of the guard.
            FocusOut();
        }

        public void RefreshNavigation()
        {
            NavigationComponent.DefaultComputeNavigation(Target);
        }

        public Selectable FirstElement
        {
            get
            {
                if (_selectables == null) return null;

                // Interactability is checked again at read time, so an element disabled since the
                // list was built is skipped.
                return _selectables.FirstOrDefault(s => !typeof(Scrollbar).Equals(s.GetType()) && s.gameObject != gameObject && s.IsInteractable());
            }
        }

        public GameObject CurrentSelectedElement
        {
            get
            {
                if (SelectedElement != null)
                {
                    return SelectedElement;
                }
                // With nothing remembered, the list is rebuilt from active, interactable children
                // and the first one is cached in SelectedElement, so later calls return it
                // directly. The result is null when there are none.
                _selectables = Target.GetComponentsInChildren<Selectable>().ToList();
                _selectables = _selectables.Where(s => !typeof(Scrollbar).Equals(s.GetType()) && s.gameObject != gameObject && s.IsInteractable()).ToList();
                SelectedElement = FirstElement != null ? FirstElement.gameObject : null;
                return SelectedElement;
            }

        }

        public bool IsInView(GameObject item)
        {
            // Unlike the other searches, this one includes inactive and non-interactable children,
            // so hidden items still count as in the view.
            _selectables = Target.GetComponentsInChildren<Selectable>(true).Where(s => !typeof (Scrollbar).Equals(s.GetType()) && s.gameObject != gameObject).ToList();
            return _selectables.Contains(item.GetComponent<Selectable>());
        }

        public bool IsInteractable()
        {
            // Here "interactable" only means that the view has a Selectable, not that
            // Selectable.interactable is true.
            return selectable != null;
        }

        /// <summary>
        /// String overload that fits string events such as InputField.onEndEdit; the argument is
        /// ignored.
        /// </summary>
        public void FocusOut(string arg0)
        {
            FocusOut();
        }

        public void OnCurrentlySelectedChanged()
        {
            if (OnCurrentlySelectedChangedAction != null)
            {
                OnCurrentlySelectedChangedAction.Invoke();
            }
        }
    }
}
