// Stands in for the Unity engine: UnityEngine.UI selection and navigation (Selectable, Button).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Turns pointer, selection and move events into per-control flags and derives one display
    /// state from them on every change. Selection changes go to the current EventSystem. Enabled
    /// controls join a shared static list and leave it when disabled, and Button gates its click on
    /// the same interactable check.
    /// </summary>
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;
        [SerializeField] private Selectable m_SelectOnLeft;
        [SerializeField] private Selectable m_SelectOnRight;

        public Mode mode { get => this.m_Mode; set => this.m_Mode = value; }
        public Selectable selectOnUp { get => this.m_SelectOnUp; set => this.m_SelectOnUp = value; }
        public Selectable selectOnDown { get => this.m_SelectOnDown; set => this.m_SelectOnDown = value; }
        public Selectable selectOnLeft { get => this.m_SelectOnLeft; set => this.m_SelectOnLeft = value; }
        public Selectable selectOnRight { get => this.m_SelectOnRight; set => this.m_SelectOnRight = value; }
        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }

    [Serializable]
    public struct SpriteState
    {
        /// <summary>
        /// Unity's SpriteState also has selected and disabled sprites. Only these two exist here.
        /// </summary>
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_PressedSprite;

        public Sprite highlightedSprite { get => this.m_HighlightedSprite; set => this.m_HighlightedSprite = value; }
        public Sprite pressedSprite { get => this.m_PressedSprite; set => this.m_PressedSprite = value; }
    }

    /// <summary>
    /// Keeps the interactable, pointer and selection state of a UI control and moves the selection
    /// on move events. With the Animation transition, each change of state sets the state's
    /// trigger on the object's Animator (Normal, Highlighted, Pressed or Disabled; a selected
    /// control shows Highlighted) after resetting the other three. Explicit navigation goes to the set target; automatic navigation goes to the
    /// nearest usable selectable among the siblings (the previous one for up/left, the next one
    /// for down/right), as long as the mode allows that axis.
    /// </summary>
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        protected enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Selected,
            Disabled
        }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [NonSerialized] private bool isPointerInside;
        [NonSerialized] private bool isPointerDown;
        [NonSerialized] private bool hasSelection;

        public static List<Selectable> allSelectables => s_Selectables;
        public Navigation navigation { get => this.m_Navigation; set => this.m_Navigation = value; }
        public SpriteState spriteState { get => this.m_SpriteState; set => this.m_SpriteState = value; }
        public Graphic targetGraphic { get => this.m_TargetGraphic; set => this.m_TargetGraphic = value; }
        public Transition transition { get => this.m_Transition; set => this.m_Transition = value; }

        /// <summary>
        /// Turning it off while selected clears the selection.
        /// </summary>
        public bool interactable
        {
            get { return this.m_Interactable; }
            set
            {
                this.m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == this.gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }

                this.DoStateTransition();
            }
        }

        public Image image { get => this.m_TargetGraphic as Image; set => this.m_TargetGraphic = value; }
        public Animator animator => this.GetComponent<Animator>();

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!this.IsInteractable())
                {
                    return SelectionState.Disabled;
                }

                if (this.isPointerDown)
                {
                    return SelectionState.Pressed;
                }

                if (this.hasSelection)
                {
                    return SelectionState.Selected;
                }

                return this.isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>
        /// Interactable, and no enabled CanvasGroup on it or above it (up to one that ignores
        /// parent groups) blocks interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!this.m_Interactable)
            {
                return false;
            }

            for (Transform current = this.transform; current != null; current = current.parent)
            {
                bool ignoreParentGroups = false;
                foreach (CanvasGroup group in current.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }

                    ignoreParentGroups |= group.enabled && group.ignoreParentGroups;
                }

                if (ignoreParentGroups)
                {
                    break;
                }
            }

            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }

            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return this.FindSelectable(this.m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, -1);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return this.FindSelectable(this.m_Navigation.selectOnRight, Navigation.Mode.Horizontal, 1);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return this.FindSelectable(this.m_Navigation.selectOnUp, Navigation.Mode.Vertical, -1);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return this.FindSelectable(this.m_Navigation.selectOnDown, Navigation.Mode.Vertical, 1);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    this.Navigate(eventData, this.FindSelectableOnLeft());
                    break;
                case MoveDirection.Right:
                    this.Navigate(eventData, this.FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    this.Navigate(eventData, this.FindSelectableOnUp());
                    break;
                case MoveDirection.Down:
                    this.Navigate(eventData, this.FindSelectableOnDown());
                    break;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            if (this.IsInteractable() && this.m_Navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(this.gameObject, eventData);
            }

            this.isPointerDown = true;
            this.DoStateTransition();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                this.isPointerDown = false;
                this.DoStateTransition();
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            this.isPointerInside = true;
            this.DoStateTransition();
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            this.isPointerInside = false;
            this.DoStateTransition();
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            this.hasSelection = true;
            this.DoStateTransition();
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            this.hasSelection = false;
            this.DoStateTransition();
        }

        protected override void Awake()
        {
            base.Awake();
            if (this.m_TargetGraphic == null)
            {
                this.m_TargetGraphic = this.GetComponent<Graphic>();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
            this.hasSelection = EventSystem.current != null && EventSystem.current.currentSelectedGameObject == this.gameObject;
            this.DoStateTransition();
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            this.isPointerInside = false;
            this.isPointerDown = false;
            this.hasSelection = false;
            // The flags are cleared without a state transition, so the Animator keeps its last
            // trigger. Unity's OnDisable also resets the visual state at once.
            base.OnDisable();
        }

        private void DoStateTransition()
        {
            Animator animator = this.animator;
            // Only the Animation transition acts in this stub. Unity's ColorTint and SpriteSwap
            // tint the target graphic or swap its sprite, and here they do nothing.
            if (this.m_Transition != Transition.Animation || animator == null)
            {
                return;
            }

            SelectionState state = this.currentSelectionState;
            string trigger = state == SelectionState.Selected ? "Highlighted" : state.ToString();
            foreach (string other in new[] { "Normal", "Highlighted", "Pressed", "Disabled" })
            {
                animator.ResetTrigger(other);
            }

            animator.SetTrigger(trigger);
        }

        private Selectable FindSelectable(Selectable explicitTarget, Navigation.Mode axis, int step)
        {
            if (this.m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }

            // Searching siblings by index differs from Unity, which picks, among all selectables,
            // the one lying closest in the move direction.
            Transform parent = this.transform.parent;
            if ((this.m_Navigation.mode & axis) == 0 || parent == null)
            {
                return null;
            }

            for (int i = this.transform.GetSiblingIndex() + step; i >= 0 && i < parent.childCount; i += step)
            {
                Selectable candidate = parent.GetChild(i).GetComponent<Selectable>();
                if (candidate != null && candidate.IsActive() && candidate.IsInteractable() && candidate.navigation.mode != Navigation.Mode.None)
                {
                    return candidate;
                }
            }

            return null;
        }

        private void Navigate(AxisEventData eventData, Selectable selectable)
        {
            if (selectable != null && selectable.IsActive())
            {
                eventData.selectedObject = selectable.gameObject;
            }
        }
    }

    /// <summary>
    /// Invokes onClick on a left click or a submit, when active and interactable.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => this.m_OnClick; set => this.m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                this.Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            // Only the event is invoked here. Unity's Button also shows the Pressed state briefly
            // after a submit.
            this.Press();
        }

        private void Press()
        {
            if (this.IsActive() && this.IsInteractable())
            {
                this.m_OnClick.Invoke();
            }
        }
    }
}
