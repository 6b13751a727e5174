// Stands in for the Unity engine: UnityEngine.UI value controls (Toggle, Slider, Scrollbar, ScrollRect).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Flips isOn on a left click or a submit. In a group, turning one toggle on turns the others
    /// off, and the last one on stays on unless the group allows switching off.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return this.m_Group; }
            // Joining a group while on leaves the group's other toggles on here. Unity's setter
            // then also calls NotifyToggleOn, which switches them off.
            set
            {
                this.m_Group?.UnregisterToggle(this);
                this.m_Group = value;
                if (value != null && this.IsActive())
                {
                    value.RegisterToggle(this);
                }
            }
        }

        public bool isOn { get => this.m_IsOn; set => this.Set(value, true); }

        public void SetIsOnWithoutNotify(bool value)
        {
            this.Set(value, false);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                this.InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            this.InternalToggle();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.m_Group?.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            this.m_Group?.UnregisterToggle(this);
            base.OnDisable();
        }

        private void InternalToggle()
        {
            if (this.IsActive() && this.IsInteractable())
            {
                this.isOn = !this.isOn;
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (this.m_IsOn == value)
            {
                return;
            }

            this.m_IsOn = value;
            if (this.m_Group != null && this.m_Group.IsActive() && this.IsActive()
                && (this.m_IsOn || (!this.m_Group.AnyTogglesOn() && !this.m_Group.allowSwitchOff)))
            {
                this.m_IsOn = true;
                this.m_Group.NotifyToggleOn(this, sendCallback);
            }

            if (sendCallback)
            {
                this.onValueChanged.Invoke(this.m_IsOn);
            }
        }
    }

    /// <summary>
    /// On Start and OnEnable, Unity's group turns on its first toggle when switching off is not
    /// allowed and none is on. This stub leaves them all off until one is set.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();
        [SerializeField] private bool m_AllowSwitchOff;

        public bool allowSwitchOff { get => this.m_AllowSwitchOff; set => this.m_AllowSwitchOff = value; }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllowSwitchOff = this.m_AllowSwitchOff;
            this.m_AllowSwitchOff = true;
            foreach (Toggle toggle in this.m_Toggles.ToArray())
            {
                if (sendCallback)
                {
                    toggle.isOn = false;
                }
                else
                {
                    toggle.SetIsOnWithoutNotify(false);
                }
            }

            this.m_AllowSwitchOff = oldAllowSwitchOff;
        }

        public bool AnyTogglesOn()
        {
            return this.m_Toggles.Exists(toggle => toggle.isOn);
        }

        /// <summary>
        /// Here a toggle that is not in m_Toggles goes through without a check; Unity throws an
        /// ArgumentException for it.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (Toggle other in this.m_Toggles.ToArray())
            {
                if (other == toggle)
                {
                    continue;
                }

                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!this.m_Toggles.Contains(toggle))
            {
                this.m_Toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            this.m_Toggles.Remove(toggle);
        }
    }

    /// <summary>
    /// A left-to-right slider: value is kept between minValue and maxValue (rounded with
    /// wholeNumbers) and onValueChanged fires when it changes. Left and right moves step it by a
    /// tenth of the range (1 with wholeNumbers) unless explicit navigation leads elsewhere.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// Never read in this stub, so the handle does not move. Unity places handleRect's anchors
        /// at normalizedValue whenever the value changes.
        /// </summary>
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform handleRect { get => this.m_HandleRect; set => this.m_HandleRect = value; }

        public float minValue
        {
            get { return this.m_MinValue; }
            set
            {
                this.m_MinValue = value;
                this.Set(this.m_Value);
            }
        }

        public float maxValue
        {
            get { return this.m_MaxValue; }
            set
            {
                this.m_MaxValue = value;
                this.Set(this.m_Value);
            }
        }

        public bool wholeNumbers
        {
            get { return this.m_WholeNumbers; }
            set
            {
                this.m_WholeNumbers = value;
                this.Set(this.m_Value);
            }
        }

        public virtual float value { get => this.m_WholeNumbers ? (float)Math.Round(this.m_Value) : this.m_Value; set => this.Set(value); }

        public float normalizedValue
        {
            get { return this.m_MinValue == this.m_MaxValue ? 0f : Math.Clamp((this.value - this.m_MinValue) / (this.m_MaxValue - this.m_MinValue), 0f, 1f); }
            set { this.value = this.m_MinValue + (this.m_MaxValue - this.m_MinValue) * Math.Clamp(value, 0f, 1f); }
        }

        public SliderEvent onValueChanged { get => this.m_OnValueChanged; set => this.m_OnValueChanged = value; }

        public override Selectable FindSelectableOnLeft()
        {
            return this.navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnLeft();
        }

        public override Selectable FindSelectableOnRight()
        {
            return this.navigation.mode == Navigation.Mode.Automatic ? null : base.FindSelectableOnRight();
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!this.IsActive() || !this.IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }

            float step = this.m_WholeNumbers ? 1f : (this.m_MaxValue - this.m_MinValue) * 0.1f;
            if (eventData.moveDir == MoveDirection.Left && this.FindSelectableOnLeft() == null)
            {
                this.Set(this.value - step);
            }
            else if (eventData.moveDir == MoveDirection.Right && this.FindSelectableOnRight() == null)
            {
                this.Set(this.value + step);
            }
            else
            {
                base.OnMove(eventData);
            }
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            // Min/Max keep Math.Clamp, which throws when its min exceeds its max, working on a
            // swapped range. Unity's Mathf.Clamp tests the lower bound first, so with minValue 1
            // and maxValue 0 an input of 0.5 gives 1 in Unity but stays 0.5 here.
            float newValue = Math.Clamp(input, Math.Min(this.m_MinValue, this.m_MaxValue), Math.Max(this.m_MinValue, this.m_MaxValue));
            if (this.m_WholeNumbers)
            {
                newValue = (float)Math.Round(newValue);
            }

            if (this.m_Value == newValue)
            {
                return;
            }

            this.m_Value = newValue;
            if (sendCallback)
            {
                this.m_OnValueChanged.Invoke(newValue);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;

        /// <summary>
        /// A changed value here notifies nothing and moves no handle. Unity's Scrollbar fires
        /// onValueChanged and redraws its handle.
        /// </summary>
        public float value { get => this.m_Value; set => this.m_Value = Math.Clamp(value, 0f, 1f); }
        public float size { get => this.m_Size; set => this.m_Size = Math.Clamp(value, 0f, 1f); }
    }

    /// <summary>
    /// Keeps the scroll settings and the normalized positions, mirrored on its scrollbars; the
    /// content is not moved.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        private Vector2 m_NormalizedPosition;

        public RectTransform content { get => this.m_Content; set => this.m_Content = value; }
        public RectTransform viewport { get => this.m_Viewport; set => this.m_Viewport = value; }
        public bool horizontal { get => this.m_Horizontal; set => this.m_Horizontal = value; }
        public bool vertical { get => this.m_Vertical; set => this.m_Vertical = value; }
        public bool inertia { get => this.m_Inertia; set => this.m_Inertia = value; }
        public float scrollSensitivity { get => this.m_ScrollSensitivity; set => this.m_ScrollSensitivity = value; }
        public Scrollbar horizontalScrollbar { get => this.m_HorizontalScrollbar; set => this.m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => this.m_VerticalScrollbar; set => this.m_VerticalScrollbar = value; }
        public Vector2 velocity { get; set; }

        public float horizontalNormalizedPosition
        {
            // Unity computes this from the content and viewport bounds. Here it reads the
            // scrollbar, whose setter clamps, so setting 1.5 reads back as 1 with a scrollbar and
            // 1.5 without one.
            get { return this.m_HorizontalScrollbar != null ? this.m_HorizontalScrollbar.value : this.m_NormalizedPosition.x; }
            set
            {
                this.m_NormalizedPosition.x = value;
                if (this.m_HorizontalScrollbar != null)
                {
                    this.m_HorizontalScrollbar.value = value;
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get { return this.m_VerticalScrollbar != null ? this.m_VerticalScrollbar.value : this.m_NormalizedPosition.y; }
            set
            {
                this.m_NormalizedPosition.y = value;
                if (this.m_VerticalScrollbar != null)
                {
                    this.m_VerticalScrollbar.value = value;
                }
            }
        }
    }
}
