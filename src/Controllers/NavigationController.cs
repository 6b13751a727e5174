/*
 * Keeps a stack of ViewComponents whose last entry is the active view, and keeps Unity's
 * EventSystem selection in step with it while switching between mouse mode and keyboard or gamepad
 * mode. Each frame, Update passes the mouse wheel to the active view's PageMenuComponent.
 * LateUpdate then reports selection changes, switches back to mouse mode when the pointer moves,
 * and sends button and axis input to the active view once a cooldown of frames has run out. Focus
 * pushes a view or pops back to it, and Unfocus removes one. Both restore the remembered selection
 * of the new top view and restart the cooldown. Instance is assigned in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using Input = UnityEngine.Input;

namespace Assets.Scripts.Controllers {
public class NavigationController : MonoBehaviour
{
    /// <summary>
    /// Set only by UpdateActiveView to the last entry of _currentViews; it is null when the stack
    /// is empty.
    /// </summary>
    public ViewComponent CurrentActiveView { get; private set; }

    public string CurrentActiveViewName;

    private bool _canShowMenuBar;

    private GameObject _currentSelected;
    /// <summary>
    /// The setter caches the object's instance id, or 0 for null, which OnSelectionChange compares
    /// against on the next frame.
    /// </summary>
    public GameObject CurrentSelected
    {
        get {
            return _currentSelected;
        }
        private set {
            _currentSelected = value;
            if (value != null)
            {
                _currentSelectedId = value.GetInstanceID();
            }
            else
            {
                _currentSelectedId = 0;
            }
        }
    }

    private int _currentSelectedId;

    /// <summary>
    /// Ordered as a stack: the last element is the view that has focus.
    /// </summary>
    private List<ViewComponent> _currentViews;

    /// <summary>
    /// Counts the frames left during which LateUpdate skips input dispatch. Axis input, Focus and
    /// Unfocus each set it to 20.
    /// </summary>
    private int _waitSomeFrame;

    /// <summary>
    /// Pointer position from the previous LateUpdate, used to detect a move of more than one pixel
    /// on either axis.
    /// </summary>
    public float MouseX = -1f;
    public float MouseY = -1f;

    public bool TryToGetFocus { get; set; }

    public static NavigationController Instance { get; private set; }

    /// <summary>
    /// Instance stays null until this Start has run, so earlier reads of
    /// NavigationController.Instance get null.
    /// </summary>
    void Start()
    {
        Instance = this;
        _currentViews = new List<ViewComponent>();
        TryToGetFocus = true;
    }
        
    void Update()
    {
        CheckForScrollInput();
    }

    /// <summary>
    /// The wheel value becomes the vertical scrollDelta of a fresh PointerEventData. Views without
    /// a PageMenuComponent ignore the wheel.
    /// </summary>
    private void CheckForScrollInput()
    {
        if (CurrentActiveView == null)
        {
            return;
        }

        var menuComponent = CurrentActiveView.GetComponent<PageMenuComponent>();
        if (menuComponent == null)
        {
            return;
        }

        var scrollWheel = Input.GetAxis("Mouse ScrollWheel");
        if (scrollWheel != 0)
        {
            var pointerScrollEvent = new PointerEventData(EventSystem.current);
            pointerScrollEvent.scrollDelta = new Vector2(0, scrollWheel);
            menuComponent.OnScroll(pointerScrollEvent);
        }
    }

    /// <summary>
    /// Returns false when there is no active view, and true when that view has a MenuComponent or a
    /// SynopsisComponent.
    /// </summary>
    public bool IsCurrentViewMenuOrSyno()
    {
        if (CurrentActiveView == null)
        {
                
            return false;
        }
        else if (CurrentActiveView.GetComponent<global::Assets.Scripts.Components.Menu.MenuComponent>() != null)
        {
            return true;
        }
        else
        {
            return IsCurrentViewSyno();
        }
    }

    /// <summary>
    /// Expects CurrentActiveView to be non-null; IsCurrentViewMenuOrSyno checks this before
    /// calling.
    /// </summary>
    public bool IsCurrentViewSyno()
    {
        return CurrentActiveView.GetComponent<SynopsisComponent>() != null;
    }

    public bool IsCurrentViewShowcaseMenu()
    {
        return CurrentActiveView.GetComponent<ShowcaseMenuComponent>() != null;
    }

    public bool CanShowMenuBar()
    {
        return _canShowMenuBar;
    }

    void LateUpdate () {
        // Must run before CurrentSelected is overwritten, because it compares last frame's cached
        // selection with the EventSystem's current one.
        OnSelectionChange();

        CurrentSelected = EventSystem.current.currentSelectedGameObject;

        // In keyboard mode, moving the pointer saves the current selection into the view and then
        // switches back to mouse mode.
        if (!RootController.Instance.IsMouseEnabled)
        {
            if (Math.Abs(MouseX - Input.mousePosition.x) > 1f || Math.Abs(MouseY - Input.mousePosition.y) > 1f)
            {
                if (CurrentActiveView != null)
                {
                    CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject;
                }
                RootController.Instance.SetMouseEnabled(true);
            }
        }

        MouseX = Input.mousePosition.x;
        MouseY = Input.mousePosition.y;

        // During the cooldown the pointer tracking above still runs, but button, axis and
        // vertical-axis handling are skipped.
        if (_waitSomeFrame > 0)
        {
            _waitSomeFrame--;
            return;
        }

        // Submit, Cancel and Options fire on press, Play, NextMedia and PreviousMedia on release,
        // and the axes on any non-zero value.
        if (Input.GetButtonDown("Submit") || 
            Input.GetButtonDown("Cancel") ||
            Input.GetButtonDown("Options") ||
            Input.GetButtonUp("Play") ||
            Input.GetButtonUp("NextMedia") ||
            Input.GetButtonUp("PreviousMedia") ||
            !Mathf.Approximately(Input.GetAxis("Vertical"), 0) ||
            !Mathf.Approximately(Input.GetAxis("Horizontal"), 0)
       )
        {

            if (Input.GetButtonDown("Cancel"))
            {
                if (CurrentActiveView != null)
                {
                    // Cancel goes to the previous menu only from menu or synopsis views. Other
                    // views get it only through OnInput below.
                    if (CurrentActiveView.GetComponent<MenuComponent>() != null ||
                        CurrentActiveView.GetComponent<SynopsisComponent>() != null)
                    {
                        ZappitiController.Instance.GoToPreviousMenu();
                    }
                }
            }

            if (Input.GetButtonDown("Options"))
            {

            }

            // Directional input switches to keyboard mode and starts a 20-frame cooldown. While a
            // direction is held, input is sent on one frame, skipped on the next 20, and sent
            // again on the 21st.
            if (!Mathf.Approximately(Input.GetAxis("Vertical"), 0) || !Mathf.Approximately(Input.GetAxis("Horizontal"), 0))
            {
                RootController.Instance.SetMouseEnabled(false);
                _waitSomeFrame = 20;
            }

            // When nothing is selected, for example after mouse mode cleared the selection, the
            // view's remembered element is reselected so the input has a target. Setting
            // TryToGetFocus to false turns this off.
            if (EventSystem.current.currentSelectedGameObject == null && TryToGetFocus)
            {
                var targetElement = CurrentActiveView != null ? CurrentActiveView.CurrentSelectedElement : null;
                {
                    if (targetElement != null)
                    {
                        EventSystem.current.SetSelectedGameObject(targetElement);
                    }
                }
            }

            if (CurrentActiveView != null)
            {
                CurrentActiveView.OnInput();
            }
        }

        // Sets the vertical in-use flag on the first non-zero frame of the vertical axis and
        // clears it when the axis returns to zero.
        if (!v_isAxisInUse && !Mathf.Approximately(Input.GetAxis("Vertical"), 0))
        {
            v_isAxisInUse = true;
        }
        else if (v_isAxisInUse && Mathf.Approximately(Input.GetAxis("Vertical"), 0))
        {
            v_isAxisInUse = false;
        }
    }

    /// <summary>
    /// Tells the active view that the selection changed when the EventSystem selection differs from
    /// last frame's by instance id or by object reference.
    /// </summary>
    void OnSelectionChange()
    {
        int selectedItemInstanceId = 0;
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            selectedItemInstanceId = EventSystem.current.currentSelectedGameObject.GetInstanceID();
        }

        if (CurrentActiveView != null)
        {
            if (_currentSelectedId != selectedItemInstanceId || CurrentSelected != EventSystem.current.currentSelectedGameObject)
            {
                CurrentActiveView.OnCurrentlySelectedChanged();
            }
        }
    }

    bool h_isAxisInUse = false;
    bool v_isAxisInUse = false;

    void RegisterView(ViewComponent view)
    {
        _currentViews.Add(view);
        UpdateActiveView();
    }

    /// <summary>
    /// After removal, if the new top view has a MenuComponent, OnPreviousMenuFocused is raised for
    /// it.
    /// </summary>
    void UnstackView(ViewComponent view)
    {
        _currentViews.Remove(view);
        UpdateActiveView();
        
        NotifyPreviousMenuReactivation();
    }

    private void NotifyPreviousMenuReactivation()
    {
        var previousComponent = CurrentActiveView?.GetComponent<MenuComponent>();
        if (previousComponent!=null)
        {
            MenuObservable.Instance.OnPreviousMenuFocused?.Invoke(previousComponent);
        }
    }

    /// <summary>
    /// Acts only when the active view has an AbstractMenuComponent. In mouse mode the element is
    /// stored as the view's selection and the EventSystem selection is cleared.
    /// </summary>
    public void TryToSetMenuFocus(GameObject selected)
    {
        if (CurrentActiveView != null && CurrentActiveView.GetComponent<AbstractMenuComponent>() != null)
        {
            EventSystem.current.SetSelectedGameObject(selected);
            if (RootController.Instance.IsMouseEnabled)
            {
                CurrentActiveView.SelectedElement = selected;
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

    /// <summary>
    /// Saves the outgoing view's selection first. If the view is already on the stack, every view
    /// above it is popped one by one, each pop raising its reactivation notice. For example,
    /// Focus(A) on [A, B, C] unstacks C and then B. A view not on the stack is pushed.
    /// </summary>
    public void Focus(ViewComponent view)
    {
        if (CurrentActiveView != null)
        {
            CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject; 
        }

        if (_currentViews.Contains(view))
        {
            while (_currentViews.Last() != view)
            {
                UnstackView(_currentViews.LastOrDefault());
            }
        }
        else
        {
            RegisterView(view);
        }

        // At this point view is the top of the stack, so its Target is the one given navigation.
        if (CurrentActiveView != null && CurrentActiveView.DefaultNavigation)
        {
            NavigationComponent.DefaultComputeNavigation(view.Target);
        }

        var gameObjectSelected = CurrentActiveView != null ? CurrentActiveView.CurrentSelectedElement : null;
        // In mouse mode the selection is cleared again at once, so nothing stays selected.
        EventSystem.current.SetSelectedGameObject(gameObjectSelected);
        if (RootController.Instance.IsMouseEnabled)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        Animator animator = null;
        // The Highlighted trigger is fired on the chosen element's Animator, if it has one,
        // whether or not the selection was cleared.
        if (gameObjectSelected != null)
        {
            animator = gameObjectSelected.GetComponent<Animator>();
        }
        
        if (animator != null)
        {
            animator.SetTrigger("Highlighted");
        }

        _waitSomeFrame = 20;
    }

    /// <summary>
    /// Returns at once when there is no EventSystem. The view is removed wherever it sits in the
    /// stack, not only from the top.
    /// </summary>
    public void Unfocus(ViewComponent view)
    {
        if (EventSystem.current == null)
            return;

        if (CurrentActiveView != null)
        {
            CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject;
        }

        if (_currentViews.Contains(view))
            UnstackView(view);

        if (CurrentActiveView != null && CurrentActiveView.DefaultNavigation)
        {
            NavigationComponent.DefaultComputeNavigation(CurrentActiveView.Target);
        }

        // If any view still on the stack hides menus, the removed view's HideMenus is reset to
        // false.
        if (CurrentActiveView != null && AnyCurrentIsHidingMenus())
        {
            view.HideMenus = false;
        }

        view.SetPixelPerfectParent();

        var gameObjectSelected = CurrentActiveView != null ? CurrentActiveView.CurrentSelectedElement : null;
        EventSystem.current.SetSelectedGameObject(gameObjectSelected);
        if (RootController.Instance.IsMouseEnabled)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        _waitSomeFrame = 20;
    }

    /// <summary>
    /// Also recomputes _canShowMenuBar, so CanShowMenuBar follows the top view after each push or
    /// pop.
    /// </summary>
    void UpdateActiveView()
    {
        CurrentActiveView = _currentViews.LastOrDefault();
        CurrentActiveViewName = CurrentActiveView != null ? CurrentActiveView.name : "No View";

        _canShowMenuBar = IsCurrentViewMenuOrSyno();
    }

    private bool AnyCurrentIsHidingMenus()
    {
        return _currentViews.Any(view => view.HideMenus);
    }

    /// <summary>
    /// The non-short-circuit | evaluates both sides; passing force refreshes even views without
    /// DefaultNavigation. An active view must exist.
    /// </summary>
    public void Refresh(bool force = false)
    {
        if (CurrentActiveView.DefaultNavigation | force)
        {
            CurrentActiveView.RefreshNavigation();
        }
    }

    public bool HasFocus(ViewComponent view)
    {
        return CurrentActiveView == view;
    }

    public void SetCurentlyActive(ViewComponent targetViewComponent, GameObject gameObjectSelected)
    {
        StartCoroutine(SetCurentlyActiveCoroutine(targetViewComponent, gameObjectSelected));
    }

    /// <summary>
    /// With no yield other than yield break, the coroutine finishes inside the StartCoroutine call.
    /// A null view or a null object makes it do nothing.
    /// </summary>
    private IEnumerator SetCurentlyActiveCoroutine(ViewComponent targetViewComponent, GameObject gameObjectSelected)
    {
        if (targetViewComponent == null || gameObjectSelected == null)
        { 
            yield break;
        }
        if (HasFocus(targetViewComponent))
        {
            EventSystem.current.SetSelectedGameObject(gameObjectSelected);
        }

        targetViewComponent.SelectedElement = gameObjectSelected;
    }

    /// <summary>
    /// Returns the EventSystem selection only when it lies inside the given view, otherwise null.
    /// </summary>
    public GameObject GetCurrentSelected(ViewComponent view)
    {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            return null;
        }

        if (view.IsInView(EventSystem.current.currentSelectedGameObject))
        {
            return EventSystem.current.currentSelectedGameObject;
        }

        return null;
    }

    /// <summary>
    /// Copies the EventSystem selection into the view first, so the result reflects the current
    /// selection. It is null when there is no view, no selection, or no ActorButtonComponent.
    /// </summary>
    public ActorButtonComponent GetCurrentActorComponent()
    {
        if (CurrentActiveView!=null)
        {
            CurrentActiveView.SelectedElement = EventSystem.current.currentSelectedGameObject;
        }

        if ( CurrentActiveView == null ||  CurrentActiveView.SelectedElement == null)
        {
            return null;
        }

        return CurrentActiveView.SelectedElement.GetComponent<ActorButtonComponent>();
    }

    public void ReactToOptionPress()
    {
    }

    public bool IsCurrentViewForbidsScreenSaver()
    {
        return CurrentActiveView != null && CurrentActiveView.ForbidScreenSaver;
    }
}
}
